/*
 * A single Unity component acts as the client for a form-post web service covering accounts,
 * leaderboards, achievements, friends, inventory items and user files. Each public request method
 * builds a WWWForm, picks a PHP script through GetUrl and passes a callback to CallWebservice,
 * whose coroutine posts the form and later hands the reply text and error to that callback. The
 * callbacks parse the JSON reply with MiniJsonExtensions, mostly reading its "success" and
 * "message" keys, and then invoke the matching public delegate field. The logged-in user in _user
 * is shared state: Login sets it, Logout clears it, and CreateForm adds its ID and GUID to later
 * requests. The friend, inventory and file write calls refuse to send anything until a login has
 * succeeded.
 */
using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Meant to exist once per scene: Awake keeps the first instance in the static field and removes
/// any later copy, so callers reach it through CBManager.instance.
/// </summary>
public class CBManager : MonoBehaviour
{
    /// <summary>
    /// Base address joined with script names by GetUrl when useStage is false; validConfiguration
    /// only checks this one in that case.
    /// </summary>
    public string urlRootProduction;
    /// <summary>
    /// Base address used instead of the production root when useStage is true.
    /// </summary>
    public string urlRootStage;
    /// <summary>
    /// Chooses the root read by GetUrl and validConfiguration; changing it takes effect on the next
    /// request because nothing caches the URL.
    /// </summary>
    public bool useStage;
    /// <summary>
    /// When set, DownloadUrl logs each reply body, which is an empty string for failed requests.
    /// </summary>
    public bool logDebugInfo;
    /// <summary>
    /// Whether purchases and gem codes are written to RCBLogger and saved to the service.
    /// </summary>
    public bool LogEnable;
    /// <summary>
    /// The record of purchases and gem codes (time "yyyy-MM-dd HH:mm:ss" to value) in its CustomData;
    /// its Update() saves it to inventory.php as an inventory item of the logged-in user.
    /// </summary>
    public CBInventory RCBLogger = new CBInventory() { Name = "RCBLogger" };

    /// <summary>
    /// Set by the first Awake and read by the instance property; it stays null until some CBManager
    /// has woken.
    /// </summary>
    private static CBManager _instance;
    /// <summary>
    /// Assigned only by a successful Login and cleared by Logout's callback; CreateForm and the
    /// login checks in the write methods read it.
    /// </summary>
    private CBUser _user;

    #region events
    /// <summary>
    /// These are plain public delegate fields rather than events, so assigning with = replaces any
    /// earlier handler while += adds one; every call site checks for null before invoking.
    /// </summary>
    public UserLoggedHandler OnLogin;
    public UserLogoutHandler OnLogout;
    public UserCreatedHandler OnCreateUser;
    public UserUpdatedHandler OnUpdateUser;
    public LeaderboardLoadedHandler OnLeaderboardLoaded;
    public LeaderboardHighscoreHandler OnLeaderboardHighscore;
    public LeaderboardScoreHandler OnLeaderboardScore;
    public LeaderboardHighscoreForAccountHandler OnLeaderboardHighscoreForAccount;
    public AchievementsLoadedHandler OnAchievementsLoaded;
    public AchievementsLoadedHandler OnAchievementsForUserLoaded;
    public AchievementsProgressHandler OnAchievementProgress;
    public FriendsLoadedHandler OnFriendsLoaded;
    public FriendAddedHandler OnFriendAdded;
    public FriendRemovedHandler OnFriendRemoved;
    public InventoryLoadedHandler OnInventoryLoaded;
    public InventoryUpdatedHandler OnInventoryUpdated;
    public InventoryRemovedHandler OnInventoryRemoved;
    public UserFilesLoadedHandler OnUserFilesLoaded;
    public UserFileUpdatedHandler OnUserFileUpdated;
    public UserFileRemovedHandler OnUserFileRemoved;
    #endregion

    #region delegates
    public delegate void WebserviceResult(string data, string error);

    public delegate void LeaderboardLoadedHandler(CBLeaderboard leaderboard,string error);
    /// <summary>
    /// total and pages are copied from the reply and stay 0, with an empty score array, when the
    /// request or parsing fails.
    /// </summary>
    public delegate void LeaderboardHighscoreHandler(CBLeaderboardScore[] scores, int total, int pages);
    public delegate void LeaderboardScoreHandler(bool success, string error);

    public delegate void AchievementsLoadedHandler(CBAchievement[] achievements, string error);
    public delegate void AchievementsProgressHandler(bool success, string error);

    /// <summary>
    /// page is 1 and score is null when the reply carries no "Score" key.
    /// </summary>
    public delegate void LeaderboardHighscoreForAccountHandler(CBLeaderboardScore score, int page);

    public delegate void UserLoggedHandler(CBUser user, string error);
    public delegate void UserLogoutHandler();
    public delegate void UserCreatedHandler(CBUser user, string error);
    public delegate void UserUpdatedHandler(CBUser user, string error);

    /// <summary>
    /// The list handlers for friends, inventory and files take no error argument, so a failed
    /// request looks the same to them as an empty list.
    /// </summary>
    public delegate void FriendsLoadedHandler(CBUser[] friends);
    public delegate void FriendAddedHandler(bool success, string error);
    public delegate void FriendRemovedHandler(bool success, string error);

    public delegate void InventoryLoadedHandler(CBInventory[] inventory);
    public delegate void InventoryUpdatedHandler(bool success, string error);
    public delegate void InventoryRemovedHandler(bool success, string error);

    public delegate void UserFilesLoadedHandler(CBUserFile[] files);
    public delegate void UserFileUpdatedHandler(bool success, string error);
    public delegate void UserFileRemovedHandler(bool success, string error);
    #endregion

    #region public properties
    /// <summary>
    /// True only when the root selected by useStage is non-empty; for example, useStage false with
    /// an empty production root gives false even if a stage root is set.
    /// </summary>
    public bool validConfiguration
    {
        get
        {
            return (!useStage && !string.IsNullOrEmpty(urlRootProduction)) || (useStage && !string.IsNullOrEmpty(urlRootStage));
        }
    }
    /// <summary>
    /// Null until a CBManager's Awake has run.
    /// </summary>
    public static CBManager instance
    {
        get
        {
            return _instance;
        }
    }
    public CBUser user
    {
        get
        {
            return _user;
        }
    }
    /// <summary>
    /// Becomes true only after a Login callback that received a user and false again once Logout's
    /// callback has run.
    /// </summary>
    public bool isUserLoggedIn
    {
        get
        {
            return (user != null);
        }
    }
    #endregion

    #region mono
    /// <summary>
    /// The first component to wake becomes the shared instance and later ones remove themselves, so
    /// instance keeps pointing at the original.
    /// </summary>
    private void Awake()
    {
        if (_instance != null)
        {
            // Destroy(this) removes only this component; its GameObject and any other components
            // on it remain.
            Destroy(this); // destroy new created component
        }
        else
        {
            _instance = this;
        }
    }
    #endregion

    #region generic methods
    /// <summary>
    /// Returns at once: the request runs as a coroutine on this MonoBehaviour and the handler is
    /// called in a later frame after the reply arrives.
    /// </summary>
    private void CallWebservice(string url, WWWForm form, WebserviceResult handlerMethod)
    {
        StartCoroutine(DownloadUrl(url, form, handlerMethod));
    }
    private IEnumerator DownloadUrl(string url, WWWForm form, WebserviceResult handlerMethod)
    {
        // Passing a form makes WWW send a POST with the form fields as the body.
        WWW www = new WWW(url, form);
        // Suspends the coroutine until the request finishes, successfully or not.
        yield return www;
        string error = www.error;
        // The body is replaced with an empty string on error, so the handlers parse a reply only
        // when WWW reported no error.
        string value = (string.IsNullOrEmpty(error))? www.text : string.Empty;

        if (logDebugInfo)
            Debug.Log(value);

        // A null handler is allowed; the reply is then simply dropped after the optional debug
        // log.
        if (handlerMethod != null)
        {
            handlerMethod(value, error);
        }
    }

    /// <summary>
    /// Every request except CreateUser and Login starts from this form; when nobody is logged in it
    /// carries no identity fields and the request goes out anonymous.
    /// </summary>
    private WWWForm CreateForm()
    {
        WWWForm form = new WWWForm();
        if (user != null)
        {
            form.AddField("UID", user.ID.ToString());
            form.AddField("UGUID", user.GUID);
        }
        return form;
    }

    /// <summary>
    /// The selected root must be non-null, since EndsWith is called on it; validConfiguration can
    /// be checked first. Example: root "api" with "users.php" gives "api/users.php", and root
    /// "api/" gives the same result without a doubled slash.
    /// </summary>
    public string GetUrl(string script)
    {
        string path = (useStage) ? urlRootStage : urlRootProduction;

        return path.EndsWith("/") ? path + script : path + "/" + script;
    }

    /// <summary>
    /// Uses a fixed 118 by 85 pixel size for the capture.
    /// </summary>
    public byte[] CaptureScreenShot()
    {
        return CaptureScreenShot(118, 85);
    }
    /// <summary>
    /// Captures the screen shot and returns the image as byte[]
    /// </summary>
    /// <returns>The screen shot.</returns>
    public byte[] CaptureScreenShot(int width, int height)
    {
        byte[] screenShot = null;
        // The third argument asks for a 24-bit depth buffer so the camera can depth-test while
        // rendering into this texture.
        RenderTexture rTex = new RenderTexture(width, height, 24);
        Texture2D texture = new Texture2D(rTex.width, rTex.height, TextureFormat.RGB24, false);

        // Redirecting Camera.main into the render texture and rendering once produces the image at
        // the requested size rather than the screen size; a scene without a camera tagged
        // MainCamera makes Camera.main null here.
        Camera.main.targetTexture = rTex;
        Camera.main.Render();

        // ReadPixels copies from whatever RenderTexture.active is, so the render texture must be
        // made active before reading.
        RenderTexture.active = rTex;
        texture.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0, false);

        texture.Apply();
        // Restores the camera's output to the screen and clears the active render texture so later
        // rendering is unaffected.
        Camera.main.targetTexture = null;
        RenderTexture.active = null;

        // EncodeToPNG reads the texture's pixel data, which ReadPixels filled in just above.
        screenShot = texture.EncodeToPNG();

        // Both objects hold native memory that garbage collection alone does not reliably release,
        // so they are destroyed as soon as the PNG bytes exist.
        DestroyImmediate(rTex);
        DestroyImmediate(texture);

        return screenShot;

    }
    #endregion

    #region users
    /// <summary>
    /// Shorthand that builds the returned user as a plain CBUser.
    /// </summary>
    public void CreateUser(string username, string password, string email, Hashtable customData)
    {
        CreateUser<CBUser>(username, password, email, customData);
    }
    /// <summary>
    /// Registers an account without logging in: _user is left unchanged, and the form is built
    /// directly because no identity fields are needed. customData is sent as a JSON string under
    /// "CustomData".
    /// </summary>
    public void CreateUser<T>(string username, string password, string email, Hashtable customData) where T : CBUser, new()
    {
        WWWForm form = new WWWForm();
        form.AddField("action", "create");
        form.AddField("Username", username);
        form.AddField("Password", password);
        form.AddField("Email", email);
        form.AddField("CustomData", MiniJsonExtensions.toJson(customData));

        string url = GetUrl("users.php");
        CallWebservice(url, form, (string data, string error) =>
            {
                // user stays null unless the reply has success true and a non-null "message".
                T user = null;
                if (string.IsNullOrEmpty(error))
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
                    if (retVal != null)
                    {
                        bool success = false;
                        if (retVal.ContainsKey("success"))
                        {
                            // A missing or unparsable "success" value leaves success false, so the
                            // reply is treated as a refusal.
                            bool.TryParse(retVal["success"].ToString(), out success);
                        }

                        if (success && retVal.ContainsKey("message") && retVal["message"] != null)
                        {
                            user = new T();
                            user.fromJson(retVal["message"].ToString());
                        }
                        else if(!success && retVal.ContainsKey("message") && retVal["message"] != null)
                        {
                            // On a refusal the server's message replaces the transport error,
                            // which is empty at this point, so the handler sees the server's
                            // reason.
                            error = retVal["message"].ToString();
                        }
                    }
                }
                if (OnCreateUser != null)
                {
                    // The handler receives (user, null) on success, (null, message) on a refusal,
                    // (null, WWW error) on a transport failure, and (null, null) when the reply is
                    // not a JSON object or lacks a message.
                    OnCreateUser(user, error);
                }
            });
    }
    public void Login(string username, string password)
    {
        // Shorthand that stores the logged-in user as a plain CBUser.
        Login<CBUser>(username, password);
    }
    /// <summary>
    /// On success the user built from the reply's "message" becomes the session user, whose ID and
    /// GUID then go into every CreateForm request.
    /// </summary>
    public void Login<T>(string username, string password) where T : CBUser, new() 
    {
        WWWForm form = new WWWForm();
        form.AddField("action", "login");
        form.AddField("Username", username);
        form.AddField("Password", password);

        string url = GetUrl("users.php");
        CallWebservice(url, form, (string data, string error) =>
            {
                T user = null;
                if (string.IsNullOrEmpty(error))
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
                    if (retVal != null)
                    {
                        bool success = false;
                        if (retVal.ContainsKey("success"))
                        {
                            bool.TryParse(retVal["success"].ToString(), out success);
                        }

                        if (success && retVal.ContainsKey("message") && retVal["message"] != null)
                        {
                            user = new T();
                            user.fromJson(retVal["message"].ToString());
                        }
                        else if(!success && retVal.ContainsKey("message"))
                        {
                            error = retVal["message"].ToString();
                        }
                    }
                }
                // _user is only overwritten on success, so a failed login keeps any earlier
                // session user in place.
                if (user != null)
                {
                    _user = user;
                }
                // The handler receives the same argument combinations as OnCreateUser, and _user
                // has already been updated when it runs.
                if (OnLogin != null)
                {
                    OnLogin(user, error);
                }
            });
    }


    /// <summary>
    /// The form carries the current UID and UGUID so the server knows which session ends; until the
    /// reply arrives, user and isUserLoggedIn still report the old session.
    /// </summary>
    public void Logout()
    {
        WWWForm form = CreateForm();
        form.AddField("action", "logout");
        string url = GetUrl("users.php");
        CallWebservice(url, form, (string data, string error)=>
            {
                // Not really important, user is logged out upon delivery of the call
                _user = null;
                if (OnLogout != null)
                {
                    OnLogout();
                }
            });
    }
    /// <summary>
    /// Shorthand for the generic overload with CBUser.
    /// </summary>
    public void UpdateUser(CBUser user)
    {
        UpdateUser<CBUser>(user);
    }
    /// <summary>
    /// The account is identified only by the logged-in user's UID and UGUID from CreateForm; the
    /// passed user contributes just its CustomData.
    /// </summary>
    public void UpdateUser<T>(CBUser user) where T : CBUser, new()
    {
        WWWForm form = CreateForm();
        form.AddField("action", "update");
        form.AddField("CustomData", MiniJsonExtensions.toJson(user.CustomData));

        string url = GetUrl("users.php");
        CallWebservice(url, form, (string data, string error) =>
            {
                CBUser result = null;
                if (string.IsNullOrEmpty(error))
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
                    if (retVal != null)
                    {
                        bool success = false;
                        if (retVal.ContainsKey("success"))
                        {
                            bool.TryParse(retVal["success"].ToString(), out success);
                        }

                        if (success && retVal.ContainsKey("message"))
                        {
                            string message = retVal["message"].ToString();
                            // The passed object is refreshed in place from the reply, so
                            // references the caller already holds see the server's version.
                            user.fromJson(message);

                            result = user;
                        }
                        else if(!success && retVal.ContainsKey("message"))
                        {
                            error = retVal["message"].ToString();
                        }
                    }
                }
                if (OnUpdateUser != null)
                {
                    // result is the same object the caller passed in on success, and null on any
                    // failure.
                    OnUpdateUser(result, error);
                }
            });
    }
    #endregion

    #region leaderboards
    public void LoadLeaderboard(long leaderboardId)
    {
        // Shorthand that loads the leaderboard as a plain CBLeaderboard.
        LoadLeaderboard<CBLeaderboard>(leaderboardId);
    }
    /// <summary>
    /// The reply's "message" is parsed into a new T by its fromJson; the login state only adds
    /// identity fields and is not required.
    /// </summary>
    public void LoadLeaderboard<T>(long leaderboardId) where T : CBLeaderboard, new()
    {
        WWWForm form = CreateForm();
        form.AddField("action", "load");
        form.AddField("IdLeaderboard", leaderboardId.ToString());

        string url = GetUrl("leaderboards.php");
        CallWebservice(url, form, (string data, string error) =>
            {
                T leaderboard = null;
                if (string.IsNullOrEmpty(error))
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
                    if (retVal != null)
                    {
                        bool success = false;
                        if (retVal.ContainsKey("success"))
                        {
                            bool.TryParse(retVal["success"].ToString(), out success);
                        }

                        if (success && retVal.ContainsKey("message"))
                        {
                            leaderboard = new T();
                            leaderboard.fromJson(retVal["message"].ToString());
                        }
                        else if(!success && retVal.ContainsKey("message"))
                        {
                            error = retVal["message"].ToString();
                        }
                    }
                }
                if (OnLeaderboardLoaded != null)
                {
                    OnLeaderboardLoaded(leaderboard, error);
                }
            });
    }
    /// <summary>
    /// Shorthand for the generic overload using CBLeaderboardScore entries.
    /// </summary>
    public void LeaderboardHighscore(CBLeaderboard leaderboard, CBLeaderboardInterval interval, int page)
    {
        LeaderboardHighscore<CBLeaderboardScore>(leaderboard, interval, page);
    }
    /// <summary>
    /// Requests one page of scores for the given interval; the reply is parsed by
    /// WebserviceHandleLeaderboardHighscoreResult, which raises OnLeaderboardHighscore.
    /// </summary>
    public void LeaderboardHighscore<T>(CBLeaderboard leaderboard, CBLeaderboardInterval interval, int page) where T : CBLeaderboardScore, new()
    {
        WWWForm form = CreateForm();
        form.AddField("action", "highscore");
        form.AddField("IdLeaderboard", leaderboard.Id.ToString());
        // The interval goes out as the enum's integer value, not its name.
        form.AddField("Interval", ((int)interval).ToString());
        form.AddField("Page", page.ToString());

        string url = GetUrl("leaderboards.php");
        CallWebservice(url, form, WebserviceHandleLeaderboardHighscoreResult<T>);
    }
    public void LeaderboardHighscoreForAccount(CBLeaderboard leaderboard, CBLeaderboardInterval interval, CBUser user)
    {
        LeaderboardHighscoreForAccount<CBLeaderboardScore>(leaderboard, interval, user);
    }
    /// <summary>
    /// The account whose score is wanted is sent as "Id", separately from the UID of the logged-in
    /// user that CreateForm may add.
    /// </summary>
    public void LeaderboardHighscoreForAccount<T>(CBLeaderboard leaderboard, CBLeaderboardInterval interval, CBUser user) where T : CBLeaderboardScore, new()
    {
        WWWForm form = CreateForm();
        form.AddField("action", "highscore_account");
        form.AddField("Id", user.ID.ToString());
        form.AddField("IdLeaderboard", leaderboard.Id.ToString());
        form.AddField("Interval", ((int)interval).ToString());

        string url = GetUrl("leaderboards.php");
        CallWebservice(url, form, (string data, string error) =>
            {
                T score = default(T);
                int page = 1;
                if (string.IsNullOrEmpty(error) == true)
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
                    // Presence of "Score" is taken to mean a ranked entry exists; the code then
                    // also reads "Rank" and "Page" from the same reply.
                    if (retVal != null && retVal.ContainsKey("Score"))
                    {
                        score = new T();
                        // The score is built around the caller's user object rather than user data
                        // from the reply.
                        score.Initialize(retVal["Rank"].ToString(), user, retVal["Score"].ToString());
                        page = int.Parse(retVal["Page"].ToString());
                    }
                }
                if (OnLeaderboardHighscoreForAccount != null)
                {
                    OnLeaderboardHighscoreForAccount(score, page);
                }
            });
    }

    /// <summary>
    /// The score string is sent unchanged; any number formatting is up to the caller.
    /// </summary>
    public void LeaderboardScore(CBLeaderboard leaderboard, string score)
    {
        WWWForm form = CreateForm();
        form.AddField("action", "score");
        form.AddField("IdLeaderboard", leaderboard.Id.ToString());
        form.AddField("Score", score);

        string url = GetUrl("leaderboards.php");
        // OnLeaderboardScore receives true only when the reply's "success" parses as true;
        // otherwise error carries the server message or the transport error.
        CallWebservice(url, form, (string data, string error) =>
            {
                bool success = false;
                if (string.IsNullOrEmpty(error) == true)
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
                    if (retVal != null)
                    {
                        if (retVal.ContainsKey("success"))
                        {
                            bool.TryParse(retVal["success"].ToString(), out success);
                        }
                        if (!success && retVal.ContainsKey("message"))
                        {
                            error = retVal["message"].ToString();
                        }
                    }
                }
                if(OnLeaderboardScore != null)
                {
                    OnLeaderboardScore(success, error);
                }
            });
    }

    /// <summary>
    /// A reply without a "total" key is treated as empty; when "total" is present, "pages" and
    /// "results" are read along with it.
    /// </summary>
    private void WebserviceHandleLeaderboardHighscoreResult<T>(string data, string error) where T : CBLeaderboardScore, new()
    {
        System.Collections.Generic.List<T> scores = new System.Collections.Generic.List<T>();
        int total = 0;
        int pages = 0;
        if (string.IsNullOrEmpty(error))
        {
            Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
            if (retVal != null && retVal.ContainsKey("total") == true)
            {
                total = int.Parse(retVal["total"].ToString());
                pages = int.Parse(retVal["pages"].ToString());
                // MiniJsonExtensions gives JSON arrays as ArrayList and objects as Hashtable,
                // hence these casts.
                System.Collections.ArrayList results = (System.Collections.ArrayList)retVal["results"];
                if (results != null)
                {
                    foreach (System.Collections.Hashtable result in results)
                    {
                        T score = new T();
                        // Each entry's "User" value is turned into a string and given to the
                        // CBUser constructor, while Rank and Score go in as strings.
                        score.Initialize(result["Rank"].ToString(), new CBUser(result["User"].ToString()), result["Score"].ToString());
                        scores.Add(score);
                    }
                }
            }
        }
        if (OnLeaderboardHighscore != null)
        {
            // The handler always gets an array, empty when nothing was parsed, never null.
            OnLeaderboardHighscore(scores.ToArray(), total, pages);
        }
    }
    #endregion

    #region achievements
    public void LoadAchievements()
    {
        // Shorthand for loading achievements as plain CBAchievement objects.
        LoadAchievements<CBAchievement>();
    }
    /// <summary>
    /// Without a login the form has no identity fields, so whatever the server returns for an
    /// anonymous request is what gets parsed.
    /// </summary>
    public void LoadAchievements<T>() where T : CBAchievement, new()
    {
        WWWForm form = CreateForm();
        form.AddField("action", "load");

        string url = GetUrl("achievements.php");
        CallWebservice(url, form, WebserviceHandleLoadAchievementResult<T>);
    }

    public void AchievementProgress(CBAchievement achievement, int progress)
    {
        WWWForm form = CreateForm();
        form.AddField("action", "progress");
        form.AddField("IdAchievement", achievement.Id.ToString());
        // The integer overload of AddField sends progress as its decimal text.
        form.AddField("Progress", progress);

        string url = GetUrl("achievements.php");
        CallWebservice(url, form, (string data, string error) =>
            {
                bool success = false;
                if (string.IsNullOrEmpty(error) == true)
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
                    if (retVal != null)
                    {
                        if (retVal.ContainsKey("success"))
                        {
                            bool.TryParse(retVal["success"].ToString(), out success);
                        }
                        if (!success && retVal.ContainsKey("message"))
                        {
                            error = retVal["message"].ToString();
                        }
                    }
                }
                if (OnAchievementProgress != null)
                {
                    OnAchievementProgress(success, error);
                }
            });
    }

    /// <summary>
    /// Each result Hashtable is turned back into JSON because achievements are filled through
    /// fromJson.
    /// </summary>
    private void WebserviceHandleLoadAchievementResult<T>(string data, string error) where T : CBAchievement, new()
    {
        System.Collections.Generic.List<T> achievements = new System.Collections.Generic.List<T>();
        if (string.IsNullOrEmpty(error))
        {
            Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
            if (retVal != null && retVal.ContainsKey("results"))
            {
                System.Collections.ArrayList results = (System.Collections.ArrayList)retVal["results"];
                if (results != null)
                {
                    foreach (System.Collections.Hashtable result in results)
                    {
                        T achievement = new T();
                        achievement.fromJson(MiniJsonExtensions.toJson(result));
                        // Entries whose parsed Id is not positive are left out of the array.
                        if(achievement.Id > 0)
                        {
                            achievements.Add(achievement);
                        }
                    }
                }
            }
        }
        if (OnAchievementsLoaded != null)
        {
            // The transport error is passed through, so callers can tell a failed request from a
            // list that is simply empty.
            OnAchievementsLoaded(achievements.ToArray(), error);
        }
    }


    #endregion

    #region friends
    public void LoadFriends(CBUser user)
    {
        LoadFriends<CBUser>(user);
    }
    /// <summary>
    /// Lists friends of any user by the Id field; the logged-in user is not required.
    /// </summary>
    public void LoadFriends<T>(CBUser user) where T : CBUser, new()
    {
        WWWForm form = CreateForm();
        form.AddField("action", "list");
        form.AddField("Id", user.ID.ToString());

        string url = GetUrl("friends.php");
        CallWebservice(url, form, WebserviceHandleLoadFriendResult<T>);
    }
    /// <summary>
    /// Without a login the handler is invoked immediately with false and nothing is sent, so
    /// callers should expect a synchronous callback in that case.
    /// </summary>
    public void AddFriend(CBUser friend)
    {
        if (user == null)
        {
            if(OnFriendAdded != null)
            {
                OnFriendAdded(false, "No user logged in");
            }
            return;
        }
        WWWForm form = CreateForm();
        form.AddField("action", "add");
        // The friend is identified by account ID here, while the string overload sends "Username".
        form.AddField("Id", friend.ID.ToString());
        string url = GetUrl("friends.php");
        CallWebservice(url, form, (string data, string error) =>
            {
                bool success = false;
                if (string.IsNullOrEmpty(error) == true)
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
                    if (retVal != null)
                    {
                        if (retVal.ContainsKey("success"))
                        {
                            bool.TryParse(retVal["success"].ToString(), out success);
                        }
                        if (!success && retVal.ContainsKey("message"))
                        {
                            error = retVal["message"].ToString();
                        }
                    }
                }
                if (OnFriendAdded != null)
                {
                    OnFriendAdded(success, error);
                }
            });
    }
    /// <summary>
    /// Same flow as the CBUser overload, except the friend is named by username.
    /// </summary>
    public void AddFriend(string username)
    {
        if (user == null)
        {
            if (OnFriendAdded != null)
            {
                OnFriendAdded(false, "No user logged in");
            }
            return;
        }
        WWWForm form = CreateForm();
        form.AddField("action", "add");
        form.AddField("Username", username);
        string url = GetUrl("friends.php");
        CallWebservice(url, form, (string data, string error) =>
            {
                bool success = false;
                if (string.IsNullOrEmpty(error) == true)
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
                    if (retVal != null)
                    {
                        if (retVal.ContainsKey("success"))
                        {
                            bool.TryParse(retVal["success"].ToString(), out success);
                        }
                        if (!success && retVal.ContainsKey("message"))
                        {
                            error = retVal["message"].ToString();
                        }
                    }
                }
                if (OnFriendAdded != null)
                {
                    OnFriendAdded(success, error);
                }
            });
    }
    /// <summary>
    /// Uses the same login check and reply handling as AddFriend, with action "delete".
    /// </summary>
    public void RemoveFriend(CBUser friend)
    {
        if (user == null)
        {
            if (OnFriendRemoved != null)
            {
                OnFriendRemoved(false, "No user logged in");
            }
            return;
        }
        WWWForm form = CreateForm();
        form.AddField("action", "delete");
        form.AddField("Id", friend.ID.ToString());
        string url = GetUrl("friends.php");
        CallWebservice(url, form, (string data, string error) =>
            {
                bool success = false;
                if (string.IsNullOrEmpty(error) == true)
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
                    if (retVal != null)
                    {
                        if (retVal.ContainsKey("success"))
                        {
                            bool.TryParse(retVal["success"].ToString(), out success);
                        }
                        if (!success && retVal.ContainsKey("message"))
                        {
                            error = retVal["message"].ToString();
                        }
                    }
                }
                if (OnFriendRemoved != null)
                {
                    OnFriendRemoved(success, error);
                }
            });
    }
    /// <summary>
    /// Removes by username; the reply is handled as in the other friend methods.
    /// </summary>
    public void RemoveFriend(string username)
    {
        if (user == null)
        {
            if (OnFriendRemoved != null)
            {
                OnFriendRemoved(false, "No user logged in");
            }
            return;
        }
        WWWForm form = CreateForm();
        form.AddField("action", "delete");
        form.AddField("Username", username);
        string url = GetUrl("friends.php");
        CallWebservice(url, form, (string data, string error) =>
            {
                bool success = false;
                if (string.IsNullOrEmpty(error) == true)
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
                    if (retVal != null)
                    {
                        if (retVal.ContainsKey("success"))
                        {
                            bool.TryParse(retVal["success"].ToString(), out success);
                        }
                        if (!success && retVal.ContainsKey("message"))
                        {
                            error = retVal["message"].ToString();
                        }
                    }
                }
                if (OnFriendRemoved != null)
                {
                    OnFriendRemoved(success, error);
                }
            });
    }

    /// <summary>
    /// Results are filled through fromHashtable directly, so nothing goes back to JSON.
    /// </summary>
    private void WebserviceHandleLoadFriendResult<T>(string data, string error) where T : CBUser, new()
    {
        System.Collections.Generic.List<T> friends = new System.Collections.Generic.List<T>();
        if (string.IsNullOrEmpty(error))
        {
            Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
            if (retVal != null && retVal.ContainsKey("results"))
            {
                System.Collections.ArrayList results = (System.Collections.ArrayList)retVal["results"];
                if (results != null)
                {
                    foreach (System.Collections.Hashtable result in results)
                    {
                        T friend = new T();
                        friend.fromHashtable(result);
                        friends.Add(friend);
                    }
                }
            }
        }
        if (OnFriendsLoaded != null)
        {
            OnFriendsLoaded(friends.ToArray());
        }
    }
    #endregion

    #region inventory
    public void LoadInventory(CBUser user)
    {
        LoadInventory<CBInventory>(user);
    }
    /// <summary>
    /// Lists the inventory of the given user's Id; no login is needed on the client side.
    /// </summary>
    public void LoadInventory<T>(CBUser user) where T : CBInventory, new()
    {
        WWWForm form = CreateForm();
        form.AddField("action", "list");
        form.AddField("Id", user.ID.ToString());

        string url = GetUrl("inventory.php");
        CallWebservice(url, form, WebserviceHandleInventoryResult<T>);
    }
    /// <summary>
    /// Sends every field of the item, with CustomData as JSON, under action "save"; the handler
    /// runs immediately with false when no user is logged in.
    /// </summary>
    public void UpdateInventory(CBInventory inventory)
    {
        if (user == null)
        {
            if(OnInventoryUpdated != null)
            {
                OnInventoryUpdated(false, "No user logged in");
            }
            return;
        }
        WWWForm form = CreateForm();
        form.AddField("action", "save");
        form.AddField("Id", inventory.Id.ToString());
        form.AddField("Name", inventory.Name);
        form.AddField("Quantity", inventory.Quantity.ToString());
        form.AddField("CustomData", MiniJsonExtensions.toJson(inventory.CustomData));
        string url = GetUrl("inventory.php");
        CallWebservice(url, form, (string data, string error) =>
            {
                bool success = false;
                if (string.IsNullOrEmpty(error) == true)
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
                    if (retVal != null)
                    {
                        if (retVal.ContainsKey("success"))
                        {
                            bool.TryParse(retVal["success"].ToString(), out success);
                        }
                        if (!success && retVal.ContainsKey("message"))
                        {
                            error = retVal["message"].ToString();
                        }
                    }
                }
                if (OnInventoryUpdated != null)
                {
                    OnInventoryUpdated(success, error);
                }
            });
    }
    /// <summary>
    /// The item is identified only by its Id.
    /// </summary>
    public void RemoveInventory(CBInventory inventory)
    {
        if (user == null)
        {
            if (OnInventoryRemoved != null)
            {
                OnInventoryRemoved(false, "No user logged in");
            }
            return;
        }
        WWWForm form = CreateForm();
        form.AddField("action", "delete");
        form.AddField("Id", inventory.Id.ToString());
        string url = GetUrl("inventory.php");
        CallWebservice(url, form, (string data, string error) =>
            {
                bool success = false;
                if (string.IsNullOrEmpty(error) == true)
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
                    if (retVal != null)
                    {
                        if (retVal.ContainsKey("success"))
                        {
                            bool.TryParse(retVal["success"].ToString(), out success);
                        }
                        if (!success && retVal.ContainsKey("message"))
                        {
                            error = retVal["message"].ToString();
                        }
                    }
                }
                if (OnInventoryRemoved != null)
                {
                    OnInventoryRemoved(success, error);
                }
            });
    }

    /// <summary>
    /// A transport error, a reply that is not a JSON object, or a missing "results" key all lead to
    /// an empty array.
    /// </summary>
    private void WebserviceHandleInventoryResult<T>(string data, string error) where T : CBInventory, new()
    {
        System.Collections.Generic.List<T> inventory = new System.Collections.Generic.List<T>();
        if (string.IsNullOrEmpty(error))
        {
            Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
            if (retVal != null && retVal.ContainsKey("results"))
            {
                System.Collections.ArrayList results = (System.Collections.ArrayList)retVal["results"];
                if (results != null)
                {
                    foreach (System.Collections.Hashtable result in results)
                    {
                        T item = new T();
                        item.fromHashtable(result);
                        inventory.Add(item);
                    }
                }
            }
        }
        if (OnInventoryLoaded != null)
        {
            OnInventoryLoaded(inventory.ToArray());
        }
    }
    #endregion

    #region files
    public void LoadUserFiles(CBUser user)
    {
        LoadUserFiles<CBUserFile>(user);
    }

    /// <summary>
    /// Lists file records of the given user's Id; each result becomes a T through fromHashtable.
    /// </summary>
    public void LoadUserFiles<T>(CBUser user) where T : CBUserFile, new()
    {
        WWWForm form = CreateForm();
        form.AddField("action", "list");
        form.AddField("Id", user.ID.ToString());

        string url = GetUrl("user_files.php");
        CallWebservice(url, form, WebserviceHandleFilesResult<T>);
    }

    /// <summary>
    /// The bytes go as binary form data under "File", which makes WWW send the request as multipart
    /// form data.
    /// </summary>
    public void UpdateUserFile(CBUserFile userFile, byte[] data)
    {
        if (user == null)
        {
            if(OnUserFileUpdated != null)
            {
                OnUserFileUpdated(false, "No user logged in");
            }
            return;
        }
        WWWForm form = CreateForm();
        form.AddField("action", "save");
        form.AddField("Id", userFile.ID.ToString());
        form.AddBinaryData("File", data);

        string url = GetUrl("user_files.php");
        // The reply parameter is named responseData because the method's own data parameter is in
        // scope and a lambda parameter cannot reuse that name.
        CallWebservice(url, form, (string responseData, string error) =>
            {
                bool success = false;
                if (string.IsNullOrEmpty(error) == true)
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(responseData);
                    if (retVal != null)
                    {
                        if (retVal.ContainsKey("success"))
                        {
                            bool.TryParse(retVal["success"].ToString(), out success);
                        }
                        if (!success && retVal.ContainsKey("message"))
                        {
                            error = retVal["message"].ToString();
                        }
                    }
                }
                if (OnUserFileUpdated != null)
                {
                    OnUserFileUpdated(success, error);
                }
            });
    }

    /// <summary>
    /// The file is identified only by its ID; success and error are handled as in the other
    /// removals.
    /// </summary>
    public void RemoveUserFile(CBUserFile userFile)
    {
        if (user == null)
        {
            if (OnUserFileRemoved != null)
            {
                OnUserFileRemoved(false, "No user logged in");
            }
            return;
        }
        WWWForm form = CreateForm();
        form.AddField("action", "delete");
        form.AddField("Id", userFile.ID.ToString());
        string url = GetUrl("user_files.php");
        CallWebservice(url, form, (string data, string error) =>
            {
                bool success = false;
                if (string.IsNullOrEmpty(error) == true)
                {
                    Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
                    if (retVal != null)
                    {
                        if (retVal.ContainsKey("success"))
                        {
                            bool.TryParse(retVal["success"].ToString(), out success);
                        }
                        if (!success && retVal.ContainsKey("message"))
                        {
                            error = retVal["message"].ToString();
                        }
                    }
                }
                if (OnUserFileRemoved != null)
                {
                    OnUserFileRemoved(success, error);
                }
            });
    }
    
    /// <summary>
    /// The array is never null; it is empty whenever the request or parsing fails.
    /// </summary>
    private void WebserviceHandleFilesResult<T>(string data, string error) where T : CBUserFile, new()
    {
        System.Collections.Generic.List<T> files = new System.Collections.Generic.List<T>();
        if (string.IsNullOrEmpty(error))
        {
            Hashtable retVal = MiniJsonExtensions.hashtableFromJson(data);
            if (retVal != null && retVal.ContainsKey("results"))
            {
                System.Collections.ArrayList results = (System.Collections.ArrayList)retVal["results"];
                if (results != null)
                {
                    foreach (System.Collections.Hashtable result in results)
                    {
                        T item = new T();
                        item.fromHashtable(result);
                        files.Add(item);
                    }
                }
            }
        }
        if (OnUserFilesLoaded != null)
        {
            OnUserFilesLoaded(files.ToArray());
        }
    }
    #endregion
}

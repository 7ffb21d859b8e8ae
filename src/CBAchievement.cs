/*
 * An achievement as the CB web service sends it in JSON: its id, title, description, progress and
 * Finished number, each set only from that text and exposed read-only. Progress hands a new value
 * to CBManager.instance instead of changing the fields here.
 */
using System;
using System.Collections;

public class CBAchievement
{
    private long _Id = 0;
    private string _Title = string.Empty;
    private string _Description = string.Empty;
    private int _Progress = 0;
    private int _Finished = 0;

    public CBAchievement()
    { }

    public CBAchievement(string json)
    {
        this.fromJson(json);
    }

    public long Id { get { return _Id; } }
    public string Title { get { return this._Title; } }
    public string Description { get { return this._Description; } }
    public int CurrentProgress { get { return _Progress; } }
    public int Finished { get { return _Finished; } }

    /// <summary>
    /// A key that is missing or null leaves its field as it was, so a second call merges into the
    /// first; a number that will not parse ends as 0, so "Progress":"abc" gives 0.
    /// </summary>
    public void fromJson(string json)
    {
        Hashtable jsonObject = MiniJsonExtensions.hashtableFromJson(json);

        if (jsonObject != null)
        {
            if (jsonObject.ContainsKey("Id") && jsonObject["Id"] != null)
                long.TryParse(jsonObject["Id"].ToString(), out this._Id);

            if (jsonObject.ContainsKey("Title") && jsonObject["Title"] != null)
                this._Title = jsonObject["Title"].ToString();

            if (jsonObject.ContainsKey("Description") && jsonObject["Description"] != null)
                this._Description = jsonObject["Description"].ToString();

            if (jsonObject.ContainsKey("Progress") && jsonObject["Progress"] != null)
                if (!int.TryParse(jsonObject["Progress"].ToString(), out this._Progress))
                    this._Progress = 0;

            if (jsonObject.ContainsKey("Finished") && jsonObject["Finished"] != null)
                if (!int.TryParse(jsonObject["Finished"].ToString(), out this._Finished))
                    this._Finished = 0;
        }
    }

    /// <summary>
    /// Needs CBManager.instance to be set; this method changes none of the fields itself.
    /// </summary>
    public void Progress(int progress)
    {
        CBManager.instance.AchievementProgress(this, progress);
    }
}

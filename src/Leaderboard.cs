/*
 * Holds a leaderboard's id, title and description, read from a JSON object. Highscore and score
 * queries pass the leaderboard itself to the shared CBManager.instance, which carries out the
 * requests. CBLeaderboardScore is a plain holder for one ranking guid, user and score string,
 * filled through its constructor or Initialize.
 */
using System.Collections;

public class CBLeaderboard
{
    private long _Id = 0;
    private string _Title = string.Empty;
    private string _Description = string.Empty;

    public CBLeaderboard()
    { }

    public CBLeaderboard(string json)
    {
        this.fromJson(json);
    }

    public long Id { get { return _Id; } }
    public string Title { get { return _Title; } }
    public string Description { get { return _Description; } }

    public void fromJson(string json)
    {
        // When parsing yields null, or a key is missing or null, the matching fields keep their
        // previous values, so calling fromJson again updates only what the new JSON supplies.
        Hashtable jsonObject = MiniJsonExtensions.hashtableFromJson(json);
        if (jsonObject != null)
        {
            // A value that does not parse as a long, such as "abc", makes TryParse write 0 into
            // _Id instead of keeping the old id.
            if (jsonObject.ContainsKey("Id") && jsonObject["Id"] != null)
                long.TryParse(jsonObject["Id"].ToString(), out this._Id);

            if (jsonObject.ContainsKey("Title") && jsonObject["Title"] != null)
                this._Title = jsonObject["Title"].ToString();

            if (jsonObject.ContainsKey("Description") && jsonObject["Description"] != null)
                this._Description = jsonObject["Description"].ToString();
        }
    }

    public void Highscore(CBLeaderboardInterval interval, int top)
    {
        CBManager.instance.LeaderboardHighscore(this, interval, top);
    }

    public void HighscoreForAccount(CBUser user, CBLeaderboardInterval interval)
    {
        CBManager.instance.LeaderboardHighscoreForAccount(this, interval, user);
    }

    public void Score(string scoreGuid)
    {
        CBManager.instance.LeaderboardScore(this, scoreGuid);
    }
}

public class CBLeaderboardScore
{
    public CBLeaderboardScore()
    { }

    public CBLeaderboardScore(string guid, CBUser user, string score)
    {
        this.Initialize(guid, user, score);
    }

    private string _RankingGuid;
    private CBUser _User;
    private string _Score;

    public string RankingGuid { get { return _RankingGuid; } }
    public CBUser User { get { return _User; } }
    public string Score { get { return _Score; } }

    public void Initialize(string guid, CBUser user, string score)
    {
        this._RankingGuid = guid;
        this._User = user;
        this._Score = score;
    }
}

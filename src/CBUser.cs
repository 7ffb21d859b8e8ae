/*
 * An account of the CB web service: its id and GUID (sent back with every call once logged in)
 * and its custom data, read from the JSON or table the service answers with.
 */
using System.Collections;

public class CBUser
{
    private long _Id = 0;
    private string _GUID = string.Empty;

    public Hashtable CustomData = new Hashtable();

    public CBUser()
    { }

    public CBUser(string json)
    {
        this.fromJson(json);
    }

    public long ID { get { return this._Id; } }
    public string GUID { get { return this._GUID; } }

    public void fromJson(string json)
    {
        fromHashtable(MiniJsonExtensions.hashtableFromJson(json));
    }

    public void fromHashtable(Hashtable jsonObject)
    {
        if (jsonObject != null)
        {
            if (jsonObject.ContainsKey("Id") && jsonObject["Id"] != null)
                long.TryParse(jsonObject["Id"].ToString(), out this._Id);

            if (jsonObject.ContainsKey("GUID") && jsonObject["GUID"] != null)
                this._GUID = jsonObject["GUID"].ToString();

            if (jsonObject.ContainsKey("CustomData") && jsonObject["CustomData"] != null)
            {
                if (jsonObject["CustomData"] is Hashtable)
                    this.CustomData = (Hashtable)jsonObject["CustomData"];
                else
                    this.CustomData = MiniJsonExtensions.hashtableFromJson(jsonObject["CustomData"].ToString());
            }
        }
    }
}

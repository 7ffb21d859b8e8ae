/*
 * A file a user keeps on the CB web service, known by its id, read from the table the service
 * lists it in.
 */
using System.Collections;

public class CBUserFile
{
    private long _Id = 0;

    public long ID { get { return this._Id; } }

    public void fromHashtable(Hashtable jsonObject)
    {
        if (jsonObject != null)
        {
            if (jsonObject.ContainsKey("Id") && jsonObject["Id"] != null)
                long.TryParse(jsonObject["Id"].ToString(), out this._Id);
        }
    }
}

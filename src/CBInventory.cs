/*
 * An inventory item of the CB web service: its id, name, quantity and custom data table, filled
 * from JSON text or from a table that is already parsed, as one inside a list. Update and Remove
 * hand the whole item to CBManager.instance.
 */
using System.Collections;

public class CBInventory
{
    private long _Id = 0;

    public string Name = string.Empty;
    public int Quantity = 0;
    public Hashtable CustomData = new Hashtable();

    public CBInventory()
    { }

    public long Id { get { return this._Id; } }

    public CBInventory(string json)
    {
        this.fromJson(json);
    }

    public CBInventory(Hashtable hash)
    {
        this.fromHashtable(hash);
    }

    public void fromJson(string content)
    {
        fromHashtable(MiniJsonExtensions.hashtableFromJson(content));
    }

    /// <summary>
    /// Missing or null keys leave fields as they were, and an Id or Quantity that will not parse
    /// becomes 0. CustomData may arrive as a nested table, which is kept by reference so edits show
    /// in the source, or as JSON text that is parsed again.
    /// </summary>
    public void fromHashtable(Hashtable jsonObject)
    {
        if (jsonObject != null)
        {
            if (jsonObject.ContainsKey("Id") && jsonObject["Id"] != null)
                long.TryParse(jsonObject["Id"].ToString(), out this._Id);

            if (jsonObject.ContainsKey("Name") && jsonObject["Name"] != null)
                this.Name = jsonObject["Name"].ToString();

            if (jsonObject.ContainsKey("Quantity") && jsonObject["Quantity"] != null)
                int.TryParse(jsonObject["Quantity"].ToString(), out this.Quantity);

            if (jsonObject.ContainsKey("CustomData") && jsonObject["CustomData"] != null)
            {
                if (jsonObject["CustomData"] is Hashtable)
                    this.CustomData = (Hashtable)jsonObject["CustomData"];              
                else
                    this.CustomData = MiniJsonExtensions.hashtableFromJson(jsonObject["CustomData"].ToString());                
            }
        }
    }

    public void Update()
    {
        CBManager.instance.UpdateInventory(this);
    }

    public void Remove()
    {
        CBManager.instance.RemoveInventory(this);
    }
}

public class G_Map
{
    public static readonly int Name;

    /// <summary>
    /// Name is read once, on first use of G_Map, so DataManager.MapDB must be ready by then.
    /// </summary>
    static G_Map()
    {
        Name = DataManager.MapDB.GetFieldByName("FightingAction");
    }
}

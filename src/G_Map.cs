public class G_Map
{
    public static readonly int FightingAction;

    /// <summary>
    /// FightingAction is read once, on first use of G_Map, so DataManager.MapDB must be ready by then.
    /// </summary>
    static G_Map()
    {
        FightingAction = DataManager.MapDB.GetFieldByName("FightingAction");
    }
}

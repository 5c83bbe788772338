/// <summary>
/// Holds one board cell's number, index (-1 until SetData runs), lock type, lock number,
/// obstruction flag and unlock time in seconds; SetData overwrites all six.
/// </summary>
public class GridModel
{
    public int CellNumber;
    public int CellIndex = -1;
    public int LockType;
    public bool IsObstruct;
    public int LockNumber;
    public int LockTime;//解锁时间（s）

    public void SetData(int number, int index, int lockType, int lockNumber, bool isObstruct, int lockTime)
    {
        this.CellNumber = number;
        this.CellIndex = index;
        this.LockType = lockType;
        this.LockNumber = lockNumber;
        this.IsObstruct = isObstruct;
        this.LockTime = lockTime;
    }
}

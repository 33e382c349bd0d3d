/// <summary>
/// One cell of a room grid: solid or empty, plus what special thing sits in it.
/// </summary>
public class LegoCell
{
    public const int EMPTY = 0;
    public const int SOLID = 1;

    public enum BlockType { empty, playerStart, playerExit, breakable, platform, reward }

    public int value;
    public BlockType type;

    public LegoCell(int value, BlockType type = BlockType.empty)
    {
        this.value = value;
        this.type = type;
    }
}

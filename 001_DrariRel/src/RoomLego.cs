/// <summary>
/// A room template: a grid of cells read from rows of text, top row first.
/// '#' solid, '.' empty, 'B' breakable, '-' platform, 'R' reward, '?' the room's special block.
/// </summary>
public class RoomLego
{
    public LegoCell[,] cells;
    public int width;
    public int height;

    // Rows of the lowest open cell in the left and right columns: where the path comes in and
    // goes out.
    public int entry;
    public int exit;

    public RoomLego(LegoCell.BlockType special, params string[] rows)
    {
        height = rows.Length;
        width = rows[0].Length;
        cells = new LegoCell[width, height];

        for (int y = 0; y < height; y++)
        {
            string row = rows[height - 1 - y];
            for (int x = 0; x < width; x++)
            {
                cells[x, y] = Cell(row[x], special);
            }
        }

        entry = LowestOpen(0);
        exit = LowestOpen(width - 1);
    }

    static LegoCell Cell(char c, LegoCell.BlockType special)
    {
        switch (c)
        {
            case '#': return new LegoCell(LegoCell.SOLID);
            case 'B': return new LegoCell(LegoCell.SOLID, LegoCell.BlockType.breakable);
            case '-': return new LegoCell(LegoCell.EMPTY, LegoCell.BlockType.platform);
            case 'R': return new LegoCell(LegoCell.EMPTY, LegoCell.BlockType.reward);
            case '?':
                if (special == LegoCell.BlockType.breakable) return new LegoCell(LegoCell.SOLID, special);
                return new LegoCell(LegoCell.EMPTY, special);
            default: return new LegoCell(LegoCell.EMPTY);
        }
    }

    int LowestOpen(int x)
    {
        for (int y = 0; y < height; y++)
        {
            if (cells[x, y].value != LegoCell.SOLID) return y;
        }
        // A closed side (start or exit room) has no way through.
        return 0;
    }
}

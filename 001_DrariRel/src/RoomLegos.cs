/// <summary>
/// Room templates for LegoAssembler levels. The path enters on the left and leaves on the right;
/// walled rooms open 4 cells high just above the floor on both sides, so any two of them join.
/// Robot rooms have no ceiling, and their gaps have no bottom.
/// '#' solid, '.' empty, 'B' breakable, '-' platform, 'R' reward, '?' the given block type.
/// </summary>
public static class RoomLegos
{
    #region Cave rooms

    /// <summary>
    /// Start room closed on the left or exit room closed on the right, with the start or exit
    /// cell in it.
    /// </summary>
    public static RoomLego SpecialRoom(LegoCell.BlockType type)
    {
        if (type == LegoCell.BlockType.playerStart)
        {
            return new RoomLego(type,
                "################",
                "################",
                "#..............#",
                "#..............#",
                "#..............#",
                "#....?.........#",
                "#...............",
                "#...............",
                "#...............",
                "#...............",
                "################",
                "################");
        }
        return new RoomLego(type,
            "################",
            "################",
            "#..............#",
            "#..............#",
            "#..............#",
            "#..............#",
            "...............#",
            "...............#",
            "...............#",
            "..........?....#",
            "################",
            "################");
    }

    public static RoomLego Room(LegoCell.BlockType type)
    {
        return new RoomLego(type,
            "################",
            "################",
            "####........####",
            "##............##",
            "#..............#",
            "#..............#",
            "................",
            "................",
            ".......??.......",
            ".......??.......",
            "################",
            "################");
    }

    /// <summary>
    /// Drops 4 cells halfway through.
    /// </summary>
    public static RoomLego RoomDown(LegoCell.BlockType type)
    {
        return new RoomLego(type,
            "################",
            "#..............#",
            "#..............#",
            "...............#",
            "...............#",
            "...............#",
            "...............#",
            "########........",
            "########........",
            "########........",
            "########...??...",
            "################",
            "################",
            "################");
    }

    /// <summary>
    /// A wall of the given block from the ceiling down, with a trench that passes under it.
    /// </summary>
    public static RoomLego RoomUnder(LegoCell.BlockType type)
    {
        return new RoomLego(type,
            "################",
            "################",
            "#......??......#",
            "#......??......#",
            "#......??......#",
            ".......??.......",
            ".......??.......",
            ".......??.......",
            ".......??.......",
            "####........####",
            "####........####",
            "################",
            "################",
            "################");
    }

    /// <summary>
    /// Low and long, with lumps of the given block on the floor.
    /// </summary>
    public static RoomLego ShallowRoom(LegoCell.BlockType type)
    {
        return new RoomLego(type,
            "##################",
            "##################",
            "#................#",
            "..................",
            "..................",
            ".....?......?.....",
            ".....?......?.....",
            "##################",
            "##################");
    }

    public static RoomLego TallRoom(LegoCell.BlockType type)
    {
        return new RoomLego(type,
            "################",
            "################",
            "#..............#",
            "#..............#",
            "#..............#",
            "#..###.........#",
            "#..............#",
            "#..............#",
            "#.........###..#",
            "#..............#",
            "................",
            "................",
            ".......??.......",
            ".......??.......",
            "################",
            "################");
    }

    /// <summary>
    /// Steps up 6 cells.
    /// </summary>
    public static RoomLego Climb()
    {
        return new RoomLego(LegoCell.BlockType.empty,
            "################",
            "################",
            "####..........##",
            "###............#",
            "#...............",
            "#...............",
            "#...............",
            "#...............",
            "#...........####",
            "#...........####",
            ".........#######",
            ".........#######",
            "......##########",
            "......##########",
            "################",
            "################");
    }

    /// <summary>
    /// A ledge, then a shaft down 8 cells.
    /// </summary>
    public static RoomLego Fall()
    {
        return new RoomLego(LegoCell.BlockType.empty,
            "################",
            "################",
            ".............###",
            ".............###",
            "..............##",
            "..............##",
            "######........##",
            "######........##",
            "######.........#",
            "######.........#",
            "#######.........",
            "#######.........",
            "#######.........",
            "#######.........",
            "################",
            "################");
    }

    /// <summary>
    /// Up over a hump and back down to the same height.
    /// </summary>
    public static RoomLego Hill()
    {
        return new RoomLego(LegoCell.BlockType.empty,
            "################",
            "################",
            "###..........###",
            "#..............#",
            "#......##......#",
            "#.....####.....#",
            ".....######.....",
            "....########....",
            "...##########...",
            "..############..",
            "################",
            "################");
    }

    /// <summary>
    /// Up over a hump and down 4 cells lower than it came in.
    /// </summary>
    public static RoomLego HillDown()
    {
        return new RoomLego(LegoCell.BlockType.empty,
            "################",
            "################",
            "####........####",
            "#..............#",
            ".......##......#",
            "......####.....#",
            ".....######....#",
            "....########...#",
            "############....",
            "############....",
            "#############...",
            "##############..",
            "################",
            "################");
    }

    /// <summary>
    /// A solid block in the middle; the path goes over or under it.
    /// </summary>
    public static RoomLego Donut()
    {
        return new RoomLego(LegoCell.BlockType.empty,
            "##################",
            "##################",
            "###............###",
            "##..............##",
            "#................#",
            "#....########....#",
            "#...##########...#",
            "#...##########...#",
            "....##########....",
            "..................",
            "..................",
            "..................",
            "##################",
            "##################");
    }

    /// <summary>
    /// A donut that comes in high and leaves 6 cells lower.
    /// </summary>
    public static RoomLego DonutDown()
    {
        return new RoomLego(LegoCell.BlockType.empty,
            "##################",
            "##################",
            "####..........####",
            "##..............##",
            "#................#",
            "#.....######.....#",
            ".....########....#",
            ".....########....#",
            ".....########....#",
            ".....########....#",
            "###..########....#",
            "###...######.....#",
            "###...............",
            "###...............",
            "###...............",
            "###...............",
            "##################",
            "##################");
    }

    /// <summary>
    /// A hidden chamber with a reward above the ceiling, behind breakable blocks.
    /// </summary>
    public static RoomLego CaveSecretRoomUp(LegoCell.BlockType type = LegoCell.BlockType.empty)
    {
        return new RoomLego(type,
            "################",
            "################",
            "#####......#####",
            "#####..R...#####",
            "#####......#####",
            "######BBBB######",
            "##............##",
            "#..............#",
            "#..............#",
            "#..............#",
            "................",
            "................",
            "..........??....",
            "..........??....",
            "################",
            "################");
    }

    /// <summary>
    /// A hidden chamber with a reward under the floor, behind breakable blocks.
    /// </summary>
    public static RoomLego CaveSecretRoomDown(LegoCell.BlockType type = LegoCell.BlockType.empty)
    {
        return new RoomLego(type,
            "################",
            "################",
            "###..........###",
            "##............##",
            "#..............#",
            "#..............#",
            "#..............#",
            "................",
            "................",
            "................",
            "..........??....",
            "######BBBB######",
            "#####......#####",
            "#####..R...#####",
            "#####......#####",
            "################",
            "################");
    }

    #endregion

    #region Water rooms

    // The water itself is laid over the level by the level script; these rooms are shaped to
    // hold it.

    /// <summary>
    /// A tall room with a deep basin in the floor.
    /// </summary>
    public static RoomLego WaterRoom(LegoCell.BlockType type = LegoCell.BlockType.empty)
    {
        return new RoomLego(type,
            "##################",
            "##################",
            "####..........####",
            "##..............##",
            "#................#",
            "#................#",
            "..................",
            "..................",
            "..................",
            "..................",
            "####..........####",
            "###............###",
            "###.....??.....###",
            "####..........####",
            "##################",
            "##################");
    }

    /// <summary>
    /// A shallow dip in the floor.
    /// </summary>
    public static RoomLego WaterDip(LegoCell.BlockType type = LegoCell.BlockType.empty)
    {
        return new RoomLego(type,
            "################",
            "################",
            "###..........###",
            "#..............#",
            "................",
            "................",
            "................",
            "................",
            "####........####",
            "#####..??..#####",
            "################",
            "################");
    }

    /// <summary>
    /// A basin that comes in high and leaves 6 cells lower.
    /// </summary>
    public static RoomLego WaterRoomDown(LegoCell.BlockType type = LegoCell.BlockType.empty)
    {
        return new RoomLego(type,
            "##################",
            "##################",
            "#####.........####",
            "##..............##",
            ".................#",
            ".................#",
            ".................#",
            ".................#",
            "#####............#",
            "######...........#",
            "######............",
            "#######...........",
            "#######...........",
            "######....??......",
            "#####..........###",
            "#####.........####",
            "##################",
            "##################");
    }

    #endregion

    #region Robot rooms

    /// <summary>
    /// A wide floor with the start or exit cell; the floor reaches well past it on the outer side.
    /// </summary>
    public static RoomLego SpecialPlatform(LegoCell.BlockType type)
    {
        if (type == LegoCell.BlockType.playerStart)
        {
            return new RoomLego(type,
                "....................",
                "....................",
                "....................",
                "....................",
                "....................",
                "....................",
                "............?.......",
                "....................",
                "....................",
                "####################",
                "####################",
                "####################");
        }
        return new RoomLego(type,
            "....................",
            "....................",
            "....................",
            "....................",
            "....................",
            "....................",
            "....................",
            "....................",
            ".......?............",
            "####################",
            "####################",
            "####################");
    }

    /// <summary>
    /// A gap with a platform in the middle.
    /// </summary>
    public static RoomLego Platform()
    {
        return new RoomLego(LegoCell.BlockType.empty,
            "................",
            "................",
            "................",
            "................",
            "................",
            "................",
            "................",
            "......----......",
            "................",
            "####........####",
            "####........####",
            "####........####");
    }

    /// <summary>
    /// Platforms up over a gap to a floor 6 cells higher.
    /// </summary>
    public static RoomLego PlatformClimb()
    {
        return new RoomLego(LegoCell.BlockType.empty,
            "................",
            "................",
            "................",
            "............####",
            "............####",
            "........---.####",
            "............####",
            "....---.....####",
            "............####",
            "####........####",
            "####........####",
            "####........####");
    }

    /// <summary>
    /// A pit with a floor, and a platform above it.
    /// </summary>
    public static RoomLego PlatformPit()
    {
        return new RoomLego(LegoCell.BlockType.empty,
            "................",
            "................",
            "................",
            "................",
            "................",
            "......----......",
            "................",
            "................",
            "####........####",
            "####........####",
            "####........####",
            "################");
    }

    /// <summary>
    /// Two platforms over a wide gap.
    /// </summary>
    public static RoomLego DoublePlatform()
    {
        return new RoomLego(LegoCell.BlockType.empty,
            "....................",
            "....................",
            "....................",
            "....................",
            "....................",
            "....................",
            "..........----......",
            "....----............",
            "....................",
            "###.............####",
            "###.............####",
            "###.............####");
    }

    /// <summary>
    /// A platform over a gap with a solid cover above it.
    /// </summary>
    public static RoomLego CoveredPlatform()
    {
        return new RoomLego(LegoCell.BlockType.empty,
            "................",
            "................",
            "................",
            ".....######.....",
            ".....######.....",
            "................",
            "................",
            "......----......",
            "................",
            "####........####",
            "####........####",
            "####........####");
    }

    /// <summary>
    /// Off a high floor, past a platform, down to a floor 6 cells lower.
    /// </summary>
    public static RoomLego PlatformFall()
    {
        return new RoomLego(LegoCell.BlockType.empty,
            "................",
            "................",
            "................",
            "####............",
            "####............",
            "####...---......",
            "####............",
            "####............",
            "####............",
            "####........####",
            "####........####",
            "####........####");
    }

    /// <summary>
    /// A bare gap to jump.
    /// </summary>
    public static RoomLego EmptyGap()
    {
        return new RoomLego(LegoCell.BlockType.empty,
            "............",
            "............",
            "............",
            "............",
            "............",
            "............",
            "............",
            "####....####",
            "####....####",
            "####....####");
    }

    /// <summary>
    /// A floating block over a platform, hiding a reward behind breakable blocks.
    /// </summary>
    public static RoomLego RobotSecretPlatform()
    {
        return new RoomLego(LegoCell.BlockType.empty,
            "................",
            "................",
            ".....#######....",
            ".....#..R..B....",
            ".....#.....B....",
            ".....#######....",
            "................",
            "................",
            "......----......",
            "####........####",
            "####........####",
            "####........####");
    }

    #endregion
}

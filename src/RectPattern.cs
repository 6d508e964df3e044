/*
 * Builds a random x by y boolean grid marking either one straight line or one zigzag path. Run
 * picks a full column or row 65 percent of the time. Otherwise it starts from a cell at y index 0
 * and moves one column for each later y index. The static prevC remembers the last chosen column,
 * row or start between calls, so successive patterns try up to ten draws to avoid repeating it.
 */
using UnityEngine;

public static class RectPattern
{
    /// <summary>
    /// Shared across all calls and starts at (-1, -1), so the first draw never matches. Columns and
    /// diagonal starts are stored as (idx, 0) and rows as (0, idx), so column 0 and row 0 share one
    /// key.
    /// </summary>
    public static Coordinate prevC = new Coordinate(-1, -1);

    public enum rType
    {
        Line,
        Diagonal
    }

    public static bool[,] Run(int x, int y, bool onlyLine = false)
    {
        bool[,] grid = new bool[x, y];
        int wCount = 0;
        rType type = UnityEngine.Random.Range(0.0f, 1.0f) < 0.65f ? rType.Line : rType.Diagonal;

        if (onlyLine)
            type = rType.Line;

        if (type == rType.Line)
        {
            int idx = 0;
            if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f)
            {
                // Up to ten draws to avoid repeating prevC; if all ten match, the last draw is
                // used anyway.
                for (wCount = 0; wCount < 10; wCount++)
                {
                    idx = UnityEngine.Random.Range(0, x);
                    if (!prevC.IsSeam(new Coordinate(idx, 0)))
                        break;
                }

                // Fills every y of column idx.
                for (int iy = 0; iy < y; iy++)
                    grid[idx, iy] = true;

                prevC = new Coordinate(idx, 0);
            }
            else
            { 
                for (wCount = 0; wCount < 10; wCount++)
                {
                    idx = UnityEngine.Random.Range(0, y);
                    if (!prevC.IsSeam(new Coordinate(0, idx)))
                        break;
                }
                // Fills every x of row idx.
                for (int ix = 0; ix < x; ix++)
                    grid[ix, idx] = true;

                prevC = new Coordinate(0, idx);
            }
        }
        else
        {
            int idx = UnityEngine.Random.Range(0, x);
            for (wCount = 0; wCount < 10; wCount++)
            {
                idx = UnityEngine.Random.Range(0, x);
                if (!prevC.IsSeam(new Coordinate(idx, 0)))
                    break;
            }

            prevC = new Coordinate(idx, 0);
            // The start cell at y index 0 is marked before the walk begins.
            grid[idx, 0] = true;

            // 80 percent a steady zigzag, 20 percent a path that may reverse direction at any row.
            rType sType = UnityEngine.Random.Range(0.0f, 1.0f) < 0.8f ? rType.Line : rType.Diagonal;

            bool isPlusX = UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f ? true : false;
            if (sType == rType.Line)
            {
                for (int iy = 1; iy < y; iy++)
                {
                    #region x coordinate
                    // isPlusX true steps toward column 0; at either edge the step reverses and the
                    // flag flips. Example with x = 3, starting at column 0 with isPlusX true: rows
                    // 1 to 4 land on columns 1, 2, 1, 0.
                    if (isPlusX)
                    {
                        if (idx - 1 >= 0)
                        {
                            idx--;
                        }
                        else
                        {
                            idx++;
                            isPlusX = false;
                        }
                    }
                    else
                    {
                        if (idx + 1 < x)
                        {
                            idx++;
                        }
                        else
                        {
                            idx--;
                            isPlusX = true;
                        }
                    }
                    #endregion
                    grid[idx, iy] = true;
                }
            }
            else
            {
                for (int iy = 1; iy < y; iy++)
                {
                    // 30 percent chance per row to reverse before stepping, so the path wanders
                    // but still moves exactly one column per row.
                    if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.3f)
                        isPlusX = !isPlusX;
                    #region x coordinate
                    if (isPlusX)
                    {
                        if (idx - 1 >= 0)
                        {
                            idx--;
                        }
                        else
                        {
                            idx++;
                            isPlusX = false;
                        }
                    }
                    else
                    {
                        if (idx + 1 < x)
                        {
                            idx++;
                        }
                        else
                        {
                            idx--;
                            isPlusX = true;
                        }
                    }
                    #endregion
                    grid[idx, iy] = true;
                }
            }
        }
        return grid;
    }
}

/// <summary>
/// Value pair used to compare a newly drawn line or start with the one stored in prevC.
/// </summary>
public struct Coordinate
{
    public int x;
    public int y;

    public Coordinate(int _x, int _y) { x = _x; y = _y; }

    /// <summary>
    /// True only when both x and y match.
    /// </summary>
    public bool IsSeam(Coordinate _cood)
    {
        if (_cood.x == x && _cood.y == y)
            return true;
        return false;
    }
}

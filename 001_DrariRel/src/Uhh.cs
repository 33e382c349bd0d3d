using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Math = System.Math;
using Random = UnityEngine.Random;

/// <summary>
/// Math, random, screen and level helpers. Angles are in degrees and follow the transform's
/// z rotation: 0 points up, positive turns counter-clockwise, so VectorFromAngle(ROT) is the
/// transform's up direction.
/// </summary>
public static class Uhh
{
    #region Angles and vectors

    public static float AngleFromVector(Vector2 v)
    {
        return (float)(Math.Atan2(-v.x, v.y) * 180.0 / Math.PI);
    }

    public static Vector2 VectorFromAngle(float angle)
    {
        double a = angle * Math.PI / 180.0;
        return new Vector2((float)-Math.Sin(a), (float)Math.Cos(a));
    }

    /// <summary>
    /// Turns v counter-clockwise by angle degrees.
    /// </summary>
    public static Vector2 RotatedVector(Vector2 v, float angle)
    {
        double a = angle * Math.PI / 180.0;
        float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
        return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
    }

    /// <summary>
    /// v turned a quarter counter-clockwise, e.g. down gives right, so Perp(gravity) is the
    /// walking direction for a look direction of 1.
    /// </summary>
    public static Vector2 Perp(this Vector2 v)
    {
        return new Vector2(-v.y, v.x);
    }

    /// <summary>
    /// The part of v along onto; zero when onto is (almost) zero, as gravity is while dashing.
    /// </summary>
    public static Vector2 Project(Vector2 v, Vector2 onto)
    {
        float sqr = onto.sqrMagnitude;
        if (sqr < 1E-15f) return Vector2.zero;
        return onto * (Vector2.Dot(v, onto) / sqr);
    }

    /// <summary>
    /// Reflects v off a surface with the given (unit) normal.
    /// </summary>
    public static Vector2 Mirror(Vector2 v, Vector2 normal)
    {
        return v - 2f * Vector2.Dot(v, normal) * normal;
    }

    public static Quaternion Rotation(float angle)
    {
        return Quaternion.Euler(0, 0, angle);
    }

    /// <summary>
    /// The rotation whose up direction is dir.
    /// </summary>
    public static Quaternion Rotation(Vector2 dir)
    {
        return Rotation(AngleFromVector(dir));
    }

    /// <summary>
    /// A point on the unit circle for a phase in radians, for circling and wobbling.
    /// </summary>
    public static Vector2 SineVector(float sine)
    {
        return new Vector2(Mathf.Cos(sine), Mathf.Sin(sine));
    }

    /// <summary>
    /// Distance from point to the square around center with the given half side; 0 inside.
    /// </summary>
    public static float DistanceToSquare(Vector2 point, Vector2 center, float halfSize)
    {
        float dx = Mathf.Max(Mathf.Abs(point.x - center.x) - halfSize, 0f);
        float dy = Mathf.Max(Mathf.Abs(point.y - center.y) - halfSize, 0f);
        return new Vector2(dx, dy).magnitude;
    }

    public static bool IsZero(float f)
    {
        return Mathf.Approximately(f, 0f);
    }

    /// <summary>
    /// Turns a lerp coefficient tuned for one frame at fps into the one for this frame, so
    /// smoothing looks the same at any frame rate.
    /// </summary>
    public static float CoefficientAdjustment(float coefficient, float fps = 60f)
    {
        return 1f - (float)Math.Pow(1f - coefficient, UnityEngine.Time.deltaTime * fps);
    }

    #endregion

    #region Random

    /// <summary>
    /// A random direction of length 1.
    /// </summary>
    public static Vector2 RandomVector()
    {
        return RandomVector(1f);
    }

    /// <summary>
    /// A random direction of length r.
    /// </summary>
    public static Vector2 RandomVector(float r)
    {
        return VectorFromAngle(Random.Range(0f, 360f)) * r;
    }

    /// <summary>
    /// A random direction with a length between min and max.
    /// </summary>
    public static Vector2 RandomVector(float min, float max)
    {
        return RandomVector(Random.Range(min, max));
    }

    /// <summary>
    /// A random start for a sine phase or an angle in degrees; 0 to 360 serves both.
    /// </summary>
    public static float RandomSine()
    {
        return Random.Range(0f, 360f);
    }

    /// <summary>
    /// True with the given chance in percent.
    /// </summary>
    public static bool Chance(float percent)
    {
        return Random.Range(0f, 100f) < percent;
    }

    #endregion

    #region Colors

    /// <summary>
    /// Perceived brightness from 0 (black) to 1 (white).
    /// </summary>
    public static float ColorIntensity(Color c)
    {
        return c.r * 0.299f + c.g * 0.587f + c.b * 0.114f;
    }

    public static Color Invert(Color c)
    {
        return new Color(1f - c.r, 1f - c.g, 1f - c.b, c.a);
    }

    public static Color RandomColor()
    {
        return new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
    }

    #endregion

    #region Screen and input

    /// <summary>
    /// Whether the point is inside the main camera's view grown by margin world units.
    /// </summary>
    public static bool Onscreen(Vector2 pos, float margin = 0f)
    {
        Camera cam = Camera.main;
        Vector3 v = cam.WorldToViewportPoint(pos);
        float mx = margin / (2f * cam.orthographicSize * cam.aspect);
        float my = margin / (2f * cam.orthographicSize);
        return v.x >= -mx && v.x <= 1f + mx && v.y >= -my && v.y <= 1f + my;
    }

    public static bool Offscreen(Vector2 pos, float margin = 0f)
    {
        return !Onscreen(pos, margin);
    }

    /// <summary>
    /// The point on the edge of the main camera's view nearest to pos, or pos itself when it is
    /// on screen.
    /// </summary>
    public static Vector2 ClosestScreenEdge(Vector2 pos)
    {
        Camera cam = Camera.main;
        Vector3 v = cam.WorldToViewportPoint(pos);
        return cam.ViewportToWorldPoint(new Vector3(Mathf.Clamp01(v.x), Mathf.Clamp01(v.y), 0f));
    }

    /// <summary>
    /// The middle of the bottom edge of the main camera's view.
    /// </summary>
    public static Vector2 ScreenBottom()
    {
        return Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0f, 0f));
    }

    public static Vector2 MousePosition()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// The keyboard player's movement input, or the first player's when the keyboard gives none.
    /// </summary>
    public static Vector2 InputDirection()
    {
        Vector2 dir = ReInput.players.GetPlayer(4).GetAxis2D("hori", "vert");
        if (dir == Vector2.zero)
        {
            dir = ReInput.players.GetPlayer(0).GetAxis2D("hori", "vert");
        }
        return dir;
    }

    #endregion

    #region Text

    /// <summary>
    /// Formats seconds as m:ss, e.g. 125 gives "2:05". With showHours, runs of an hour or more show
    /// hours as well ("1:02:05"); without, the minutes just keep counting ("62:05").
    /// </summary>
    public static string Time(this int seconds, bool showHours = true)
    {
        int minutes = seconds / 60;
        string ss = (seconds % 60).ToString("00");
        if (showHours && minutes >= 60)
        {
            return (minutes / 60) + ":" + (minutes % 60).ToString("00") + ":" + ss;
        }
        return minutes + ":" + ss;
    }

    #endregion

    #region Levels

    public static void LoadLevel(string name)
    {
        Skriva.Reset();
        SceneManager.LoadScene(name);
    }

    public static string LevelName()
    {
        return SceneManager.GetActiveScene().name;
    }

    public static void ReloadLevel()
    {
        LoadLevel(LevelName());
    }

    #endregion
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the named sounds of one SFX owner from an object of its own, which follows the owner and
/// outlives it so one-shots can finish.
/// </summary>
public class SFXObject : MonoBehaviour
{
    public Vector2 POS
    {
        get => transform.position;
        set => transform.position = value;
    }

    public bool looping = false;

    SFX owner;

    Dictionary<string, string> paths = new Dictionary<string, string>();
    // The latest cell started for each name.
    Dictionary<string, SFXCell> cells = new Dictionary<string, SFXCell>();

    public void SetOwner(SFX owner)
    {
        this.owner = owner;
        POS = owner.POS;
    }

    public void Add(string name, string path)
    {
        paths[name] = path;
    }

    public void Play(string name, bool canPlayOffscreen)
    {
        if (!canPlayOffscreen && Uhh.Offscreen(owner.POS))
            return;
        // A loop already playing carries on; a one-shot starts a new instance every time.
        if (looping && IsPlaying(name))
            return;

        POS = owner.POS;
        cells[name] = SFXBrain.Play(paths[name], this);
    }

    public void Stop(string name)
    {
        SFXCell cell;
        if (cells.TryGetValue(name, out cell))
            cell.Stop();
    }

    public bool IsPlaying(string name)
    {
        SFXCell cell;
        return cells.TryGetValue(name, out cell) && cell.PLAYING;
    }

    public void SetParameter(string soundName, string param, float value)
    {
        SFXCell cell;
        if (cells.TryGetValue(soundName, out cell))
            cell.SetParameter(param, value);
    }

    void LateUpdate()
    {
        if (owner == null)
        {
            // Nobody is left to stop the loops. One-shots are left to SFXBrain, which stops them
            // at the next scene change now that this object is gone.
            if (looping)
            {
                foreach (SFXCell cell in cells.Values)
                    cell.Stop();
            }
            Destroy(gameObject);
            return;
        }

        POS = owner.POS;
        foreach (SFXCell cell in cells.Values)
        {
            if (cell.PLAYING)
                cell.POS = POS;
        }
    }
}

using FMOD.Studio;
using UnityEngine;

/// <summary>
/// Handle to one sound started by SFXBrain. A cell made while SFXBrain.DISABLED holds an empty
/// instance, so everything done through it is ignored.
/// </summary>
public class SFXCell
{
    public EventInstance clip;

    // Null for sounds played without an owner; SFXBrain treats those as ownerless from the start.
    internal readonly MonoBehaviour owner;

    public SFXCell(EventInstance clip, MonoBehaviour owner)
    {
        this.clip = clip;
        this.owner = owner;
    }

    public Vector2 POS
    {
        set { clip.set3DAttributes(new FMOD.ATTRIBUTES_3D { position = value }); }
    }

    internal bool PLAYING
    {
        get
        {
            PLAYBACK_STATE pb;
            clip.getPlaybackState(out pb);
            return pb != PLAYBACK_STATE.STOPPED;
        }
    }

    public void Stop()
    {
        clip.stop(STOP_MODE.ALLOWFADEOUT);
    }

    public void SetParameter(string name, float value)
    {
        clip.setParameterByName(name, value);
    }

    /// <summary>
    /// Full sound volume next to the closest player, fading linearly to silence at range.
    /// </summary>
    public void UpdateVolumeWithPlayerProximity(Agent agent, float range = 35f)
    {
        float proximity = 0f;
        Agent ikk = God.ClosestIkk(agent, range);
        if (ikk != null)
        {
            proximity = Mathf.Clamp01(1f - (ikk.POS - agent.POS).magnitude / range);
        }
        clip.setVolume(proximity * GameSettings.SFXVOLUME);
    }
}

/*
 * Every frame, sets the particles' start colour to a random pick between two colours, both blended
 * heavily toward the background colour, so the particles follow scheme changes.
 */
using UnityEngine;

public class DeathParticleColorSetter : MonoBehaviour {

    public ParticleSystem particles;

    void Update() {
        var startColor = Color.Lerp(ColorScheme.GRANNY_PURE, ColorScheme.BGC, 0.9f);
        var endColor = Color.Lerp(ColorScheme.SHADOW, ColorScheme.BGC, 0.7f);
        var particlemain = particles.main;
        particlemain.startColor = new ParticleSystem.MinMaxGradient(startColor, endColor);
    }
}

/*
 * Holds two angles with random starting phases, each advanced at a speed modulated by the other's
 * sine to give an irregular wobble. Dir returns the cosine of the first and the sine of the
 * second.
 */
using UnityEngine;

public class DoubleSine {

    public float sine1, sine2;

    public DoubleSine() {
        sine1 = Uhh.RandomSine();
        sine2 = Uhh.RandomSine();
    }

    public void Update(float spd) {
        sine1 += spd * (1 + Mathf.Sin(sine2) * 0.3f);
        sine2 += spd * (1 + Mathf.Sin(sine1) * 0.4f);
    }

    public Vector2 Dir(float offset = 0) {
        return new Vector2(Mathf.Cos(sine1 + offset), Mathf.Sin(sine2 + offset));
    }
}

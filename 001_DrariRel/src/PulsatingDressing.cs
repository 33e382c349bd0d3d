/*
 * Makes a decoration pulse while grounded, scaling its animation around 1 by a DoubleSine
 * direction times intensity.
 */
using UnityEngine;

public class PulsatingDressing : MonoBehaviour
{
    Agent agent;
    DoubleSine dsine;
    public Vector2 POS
    {
        get { return this.transform.position; }
        set { this.transform.position = value; }
    }
    public float ROT
    {
        get { return this.transform.rotation.eulerAngles.z; }
        set { this.transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    public float intensity = 0.1f;
    private void Start()
    {
        agent= GetComponent<Agent>();
        dsine=new DoubleSine();
    }
    float sine;
    private void Update()
    {
        if(agent.RESOLVER.GROUNDED)
        {
            sine += Time.deltaTime * 0.5f;
            // The pulse rate swings between 0.25 and 1.75 times real time as the slower sine
            // advances.
            dsine.Update(Time.deltaTime * (1 + Mathf.Sin(sine) * 0.75f));
            agent.ANIM.SCALE = Vector2.one + dsine.Dir() * intensity;
        }
    }

}

using UnityEngine;

/// <summary>
/// Holds only the shared position and rotation accessors; Start and Update do nothing.
/// </summary>
public class ShopKeep : MonoBehaviour
{
    #region posrot

    public Vector2 POS
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    public float ROT
    {
        get
        {
            return transform.rotation.eulerAngles.z;
        }
        set
        {
            transform.rotation = Quaternion.Euler(0, 0, value);
        }
    }

    #endregion posrot

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

/*
 * Makes a floor board bob and tilt gently while its own transform stays where it was placed. Start
 * copies the board's SpriteRenderer onto a new child object, hides the original, and creates the
 * sine driver. Each frame, Update then offsets and rotates only that child, using the two sine
 * values. OFFSET exposes the current bob offset, but dsine exists only after Start, so reading it
 * earlier throws.
 */
using UnityEngine;

public class ShopFloorBoard : MonoBehaviour
{
    DoubleSine dsine;

    SpriteRenderer ren;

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

    public Vector2 LOCPOS
    {
        get
        {
            return transform.localPosition;
        }
        set
        {
            transform.localPosition = value;
        }
    }

    public float LOCROT
    {
        get
        {
            return transform.localRotation.eulerAngles.z;
        }
        set
        {
            transform.localRotation = Quaternion.Euler(0, 0, value);
        }
    }

    #endregion posrot

    #region init

    // Start is called before the first frame update
    void Start()
    {
        // Needs a SpriteRenderer on this object; only the sprite, color and sorting order are
        // carried over to the copy.
        SpriteRenderer original = GetComponent<SpriteRenderer>();

        GameObject newObj = new GameObject("ren");
        ren = newObj.AddComponent<SpriteRenderer>();
        ren.sprite = original.sprite;
        ren.color = original.color;
        ren.sortingOrder = original.sortingOrder;
  
        // Parented without keeping world values, then reset so the copy sits exactly on the board
        // before any bobbing.
        ren.transform.SetParent(transform, false);
        
        ren.transform.localScale = Vector2.one;
        ren.transform.localPosition = Vector2.zero;
        ren.transform.localRotation = Quaternion.identity;

        // Disabled rather than removed, so the original stays on the object but no longer draws.
        original.enabled = false;
        
        dsine = new DoubleSine();
    }

    #endregion init

    #region update

    /// <summary>
    /// speed scales sine time, movement is the bob distance, and rotation is the tilt amplitude fed
    /// to Uhh.Rotation.
    /// </summary>
    public float speed = 2;
    public float movement = 0.05f;
    public float rotation = 0.5f;
    
    public Vector2 OFFSET
    {
        get
        {
            return dsine.Dir(0) * movement;
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        dsine.Update(Time.deltaTime * speed);

        ren.transform.localPosition = OFFSET;
        ren.transform.localRotation = Uhh.Rotation(Mathf.Sin(dsine.sine1) * rotation);
    }

    #endregion update
}

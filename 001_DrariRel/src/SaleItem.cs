/*
 * Runs one shop slot: at start it prices the item and, unless one was assigned, spawns a random
 * head, gun, upgrade or heart to sell. Each frame it keeps the item floating at the slot. When the
 * nearest player stands just below, it shows the price with a coin icon and lets the juggle button
 * buy the item. Buying pays coins, removes the item from its Spawner pool, hands ownership over
 * and empties the slot, and the clerk reacts to purchases and to failed attempts. An optional
 * floorboard animates faster while someone browses.
 */
using TMPro;
using UnityEngine;

public class SaleItem : MonoBehaviour
{
    private ShopFloorBoard floorboard;
    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    public enum SaleType {
        upgrade, gun, head, heart
    }
    public SaleType saleType;
    public int worldMultiplier = 5;
    public int mincost = 1, maxcost = 10;
    private bool HASFLOORBOARD {
        get { return floorboard != null; }
    }
    private bool HASCLERK {
        get { return clerk != null; }
    }
    public Agent subject;
    public Anim coin_anim;

    private ShopClerk clerk;

    private void Start() {
        clerk = FindObjectOfType<ShopClerk>();
        floorboard = GetComponent<ShopFloorBoard>();
        agent = GetComponent<Agent>();
        sine = Uhh.RandomSine();
        text = Skriva.CreateTextCentered();
        text.SetAlignment(TextAlignmentOptions.Left);
        text.SetColor(ColorScheme.COIN_PURE);
        text.AddShadow();

        // The price grows with worlds beaten, and the int Random.Range excludes maxcost, so with
        // the defaults and 2 worlds beaten the cost is 10 + 1..9, i.e. 11 to 19.
        cost = worldMultiplier * GameProgression.WORLDS_BEAT + Random.Range(mincost,maxcost);

		if (subject == null) {
            if (saleType == SaleType.head) {
                subject = Spawner.RandomHead(POS, false);
            }
            if (saleType == SaleType.gun) {
                subject = Spawner.RandomGun(POS, false);
            }
            if (saleType == SaleType.upgrade) {
                subject = Spawner.RandomUpgrade(POS, Vector2.zero, false);
            }
            if (saleType == SaleType.heart) {
                subject = Spawner.Heart(POS);
            }
		}
        // Falls back to a heart if the chosen Spawner call produced nothing.
        if (subject == null) {
            subject = Spawner.Heart(POS);
        }

        if (subject != null) {
            subjectGear = subject.GetComponent<IkkGear>();
            subjectCollectable = subject.GetComponent<Collectable>();
        }
    }

    private IkkGear subjectGear;
    private Collectable subjectCollectable;
    private int cost;

    private Agent agent;
    private SkrivaObject text;
    private float sine;
    void Update()
    {
        sine += Time.deltaTime;
        if (coin_anim != null) {
            // The coin icon is parked off screen every frame and is placed back only while a buyer
            // is in position.
            coin_anim.POS = God.NOWHERE;
        }
        bool hassubject = subject != null;
        // With no item, or while paused, the label clears and the floorboard settles into its idle
        // motion.
        if (!hassubject || GameSettings.PAUSED) {
            text.TEXT = "";
            if (HASFLOORBOARD) {
                floorboard.speed = 0.6f;
                floorboard.rotation = 2f;
                floorboard.movement = 0.2f;
            }
            return;
        }

        HoldItem();
        // HoldItem lets go of gear that another owner picked up this frame.
        hassubject = subject != null;

        bool coinShown = false;
        bool browsing = false;
        var ikk = God.ClosestIkk(agent, 3.5f);
        if (ikk != null) {
            // A player counts as browsing only when within 3.5 units, within 1 unit horizontally,
            // and below the item.
            bool closeenough = (ikk != null) && Mathf.Abs(ikk.POS.x - POS.x) < 1;
            if (ikk.POS.y < POS.y && closeenough ) {
                
                if (hassubject) {
                    if (ikk.IKK.freeBuy) {
                        text.TEXT = TextBank.Get("shop_free");
                    } else {
                        text.TEXT = cost+"";
                    }
                } else {
                    // Reached only on the frame HoldItem released the item, because later frames
                    // return early above.
                    text.TEXT = TextBank.Get("shop_sold");
                }
                float ratio = CameraBrain.OrthoRatio();
                text.POS = POS + (Vector2.right * 0.25f + Vector2.up * 1.5f) * ratio;
                if (coin_anim != null) {
                    coin_anim.POS = POS + (Vector2.up * 1.5f + Vector2.left * 0.75f) * ratio;
                    coin_anim.TARSCALE = Vector2.one * 1.5f * ratio;
                    coin_anim.TARROT = Vector2.up;
                    coinShown = true;
                }
                // Buying needs an item and enough coins in a backpack; freeBuy skips the coin
                // check. Otherwise the label turns the enemy-bullet colour.
                bool canbuy = hassubject && ikk.IKK.BACKPACK != null && (ikk.IKK.BACKPACK.COINS >= cost);
                if (ikk.IKK.freeBuy) {
                    canbuy = true;
                }
                if (canbuy) {
                    text.SetColor(ColorScheme.COIN_PURE);
                } else {
                    text.SetColor(ColorScheme.ENEMYBULLET);
                }
                ikk.IKK.HOVERINGGEAR = true;
                browsing = true;
                if (hassubject) {
                    InputPrompt.Juggle(ikk);
                    if (ikk.IKK.JUGGLEBUTTONDOWN) {
                        ikk.IKK.anim.SCALE = new Vector2(1.2f,0.8f);
                        if (canbuy) {
                            Sell(ikk.IKK);
                        } else {
                            TooPoor(ikk.IKK);
                        }
                    }
                }
            } else {
                text.TEXT = "";
            }
        } else {
            text.TEXT = "";
        }


        if (HASFLOORBOARD) {
            // Browsing doubles speed and movement and multiplies rotation by 9.
            floorboard.speed = 2.1f * (browsing ? 2 : 1);
            floorboard.rotation = 0.5f * (browsing ? 9 : 1);
            floorboard.movement = 0.075f * (browsing ? 2 : 1);
        }

		if (!coinShown && coin_anim != null) {
            coin_anim.TARSCALE = Vector2.zero;
        }
    }

    /// <summary>
    /// Drops the item once its gear has an owner. Otherwise it pulls the item 20% of the way per
    /// frame toward the slot plus the floorboard offset, zeroes its velocity, disables its
    /// collisions and sways it by up to 10°. It also blocks use and pickup, so a player can't take
    /// the item directly.
    /// </summary>
    private void HoldItem() {
        if (subject != null) {
            if (subjectGear != null && subjectGear.HAS_OWNER) {
                subject = null;
                subjectGear = null;
                return;
            }
            var offset = HASFLOORBOARD ? floorboard.OFFSET : Vector2.zero;
            subject.POS = Vector2.Lerp(subject.POS, POS  + offset, 0.2f);
            subject.RESOLVER.VEL = Vector2.zero;
            subject.RESOLVER.COLTYPE = Resolver.CollisionType.disabled;
            var dd = Uhh.SineVector(sine) * 0.5f;
            
            subject.ROT = Mathf.Sin(sine) * 10;
            if (subjectGear != null) {
                subjectGear.CANBEUSED = false;
            }
            if (subjectCollectable != null) {
                subjectCollectable.CANBEPICKEDUP = false;
            }
        }
    }

    private void TooPoor(Ikk ikk) {
        SFXBrain.Play("ui/moneyBroke",this);
        clerk.Sad();
    }

    /// <summary>
    /// Deducts coins unless freeBuy, and removes the item from its Spawner pool by type (hearts
    /// have no removal here). It briefly makes the buyer uncontrollable, restores the item's
    /// collisions and hands gear to the buyer. Clearing the references makes the next Update take
    /// the empty-slot branch.
    /// </summary>
    private void Sell(Ikk ikk) {
        if (!ikk.freeBuy) {
            ikk.BACKPACK.COINS -= cost;
        }
        if (saleType == SaleType.upgrade) {
            Spawner.RemoveUpgrade(subject.GetComponent<Upgrade>());
        }
        if (saleType == SaleType.head) {
            Spawner.RemoveHead(subject.GetComponent<Head>());
        }
        if (saleType == SaleType.gun) {
            Spawner.RemoveGun(subject.GetComponent<Gun>());
        }
        ikk.SetUncontrollable(0.05f);
        subject.RESOLVER.ResetCollisionType();
        if (subjectGear != null) {
            subjectGear.SetOwner(ikk);
        }
        
        subject = null;
        subjectCollectable = null;
        subjectGear = null;

        SFXBrain.Play("ui/moneyBuy",this);
        clerk.Glad();
    }
}

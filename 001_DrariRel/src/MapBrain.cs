/*
 * Builds and shows a map of 18 nodes: centre, start, end, five worlds, five shops and five boss
 * nodes. Start parents each boss node to a shop, each shop to a world and each world to the
 * centre, then draws connection lines along one route. Update moves the map between hidepos and
 * displaypos, eases curSize between 0 and 1, and shifts the camera offset. The map shows while a
 * player is within 10 units of hidepos, and each change between shown and hidden makes every node
 * wobble.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapBrain : MonoBehaviour {

    public Vector2 POS {
        get => transform.position;
        set => transform.position = value;
    }
    public float ROT {
        get => transform.rotation.eulerAngles.z;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }
    /// <summary>
    /// curSize eases toward 0 when hidden, so the scale falls toward zero.
    /// </summary>
    public float SCALE => displayScale * curSize;
    public int NODECOUNT => nodes.Count;

    public float displayScale = 3f;

    public GameObject centerNodePrefab;
    public GameObject startNodePrefab;
    public GameObject endNodePrefab;
    public GameObject worldNodePrefab;
    public GameObject bossNodePrefab;
    public GameObject shopNodePrefab;
    public GameObject connectionPrefab;

    private float curSize;
    private bool hiding;

    List<MapNode> nodes = new List<MapNode>();

    /// <summary>
    /// Each is nodes.Count taken before a CreateNode: bossID 0 (the centre node), startID 1, endID
    /// 2, worldID 3. That puts worlds at 3–7, shops at 8–12 and bosses at 13–17.
    /// </summary>
    int bossID, endID, startID, worldID;




    public Transform hidepos;
    public Transform displaypos;
    private Agent trigger;
    private bool washidden;

    void Start() {
        bossID = nodes.Count;
        CreateNode(centerNodePrefab, Vector2.down * 3f);

        startID = nodes.Count; ;
        CreateNode(startNodePrefab, Vector2.down * 6f + Vector2.left * 1.8f);
        endID = nodes.Count; ;
        CreateNode(endNodePrefab, Vector2.up * 3f);
        worldID = nodes.Count;
        for (int i = 1; i <= 5; i++) {
            // World i sits at 72·(i+0.5) degrees, radius 2.6; for example, i=1 gives 108°. Index
            // worldID-1+i maps i=1..5 to 3..7.
            CreateNode(worldNodePrefab, Uhh.VectorFromAngle((72 * (i + 0.5f))) * 2.6f);
            Connect(worldID - 1 + i, bossID);
        }
        for (int i = 0; i < 5; i++) {
            // Shop i uses the same angle as world index worldID+i, negated, at radius 0.6, and is
            // parented to that world.
            CreateNode(shopNodePrefab, -Uhh.VectorFromAngle(72 * (i + 1.5f)) * 0.6f);
            Connect(worldID + 5 + i, worldID + i);
        }
        for (int i = 0; i < 5; i++) {
            // Boss nodes use the shop angles at radius 0.75 and are parented to shop worldID+5+i.
            CreateNode(bossNodePrefab, -Uhh.VectorFromAngle(72 * (i + 1.5f)) * 0.75f);
            Connect(worldID + 10 + i, worldID + 5 + i);
        }

        Connect(bossID, endID);
        Connect(startID, endID);

        // The lines are separate from parenting: start, world 0, shop 0, world 1, shop 1, boss 1,
        // world 2, shop 2, boss 2, centre, end.
        CreateLine(startID, worldID);

        CreateLine(worldID, worldID + 5);
        CreateLine(worldID + 5, worldID + 1);
        CreateLine(worldID + 1, worldID + 5 + 1);
        CreateLine(worldID + 5 + 1, worldID + 10 + 1);
        CreateLine(worldID + 10 + 1, worldID + 2);
        CreateLine(worldID + 2, worldID + 5 + 2);
        CreateLine(worldID + 5 + 2, worldID + 10 + 2);
        CreateLine(worldID + 10 + 2, bossID);
        CreateLine(bossID, endID);

        // An Agent on hidepos gives ClosestIkk a point to measure from.
        trigger = hidepos.gameObject.AddComponent<Agent>();
    }

    void Update() {

        hiding = God.ClosestIkk(trigger, 10f) == null;

        // The camera offset eases 5% per frame toward y 9 while shown.
        CameraBrain.OFFSET = Vector2.Lerp(CameraBrain.OFFSET, new Vector2(0, hiding ? 0 : 9), 0.05f);

        if (washidden != hiding) {
            washidden = hiding;
            MapWobble();
        }


        // The toggle lasts one frame, because hiding is recomputed at the start of the next
        // Update.
        if (Input.GetKeyDown(KeyCode.G)) {
            hiding = !hiding;
        }
        // H and J rotate the centre node by one 72° slot either way.
        if (Input.GetKeyDown(KeyCode.H)) {
            nodes[bossID].Rotate(72f);
        }
        if (Input.GetKeyDown(KeyCode.J)) {
            nodes[bossID].Rotate(-72f);
        }

        // Position and size move 20% of the remaining gap each frame.
        POS = Vector2.Lerp(POS, hiding ? hidepos.position : displaypos.position, 0.2f);
        float targetSize = hiding ? 0 : 1;
        curSize = Mathf.Lerp(curSize, targetSize, 0.2f);
       


    }

    private void MapWobble() {
        for (int i = 0; i < nodes.Count; i++) {
            nodes[i].RandomPush();
        }
    }

    private void CreateNode(GameObject node, Vector2 pos) {
        MapNode n = GameObject.Instantiate(node, POS, Quaternion.identity).GetComponent<MapNode>();
        n.Setup(this, pos);
        nodes.Add(n);
    }
    private void Connect(int childID, int parentID) {
        nodes[childID].SetParent(nodes[parentID]);
    }
    private void CreateLine(int childID, int parentID) {
        MapConnection c = GameObject.Instantiate(connectionPrefab, POS, Quaternion.identity).GetComponent<MapConnection>();
        c.SetupConnection(nodes[childID], nodes[parentID]);
    }



}

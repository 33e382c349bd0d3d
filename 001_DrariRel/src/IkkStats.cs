using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class IkkStats : MonoBehaviour {
    #region fields
    /// <summary>
    /// Running totals by stat id; each change is also sent to the saved GameStats.
    /// </summary>
    public Dictionary<int, int> counters; //dictionary for addition related counters
    /// <summary>
    /// Ids already counted per stat, so the same object is counted only once.
    /// </summary>
    public Dictionary<int, List<int>> ids; //dictionary for list related counters
    //the id is the key which you give with AddTo functions. It's so that the Val ruturns that number of elements in for example the recycled guns list. That way you make sure you add something only once and can trust that the counter is correct.
    //normal countes dont use id as you probably dont want that, for example star of cambria perk gives you something everytime you pass a kostul

    #region Counters
    public int _kills;
    public int _bulletsFired;
    public int _bulletHits;
    public int _coinsTotal;
    public int _upgrades;
    public int _jumps;
    public int _dashes;
    public int _headbops;
    public int _levelsBeat;
    public int _headsPickedUp;
    public int _gunsPickedUp;
    public int _backpacksPickedUp;
    public int _enemiesHurt;
    public int _catsBopped;
    public int _score;
    public int _time;
    public int _chickenLegs;
    public int _landings;

    /// <summary>
    /// These ids are also the keys in GameStats, so changing them moves saved totals. The value 16
    /// has no mirrored field.
    /// </summary>
    public const int kills = 0;
    public const int bulletsFired = 1;
    public const int bulletHits = 2;
    public const int coinsTotal = 3;
    public const int upgrades = 4;
    public const int jumps = 5;
    public const int dashes = 6;
    public const int headbops = 7;
    public const int levelsBeat = 8;
    public const int headsPickedUp = 9;
    public const int gunsPickedUp = 10;
    public const int backpacksPickedUp = 11;
    public const int enemiesHurt = 12;
    public const int catsBopped = 13;
    public const int score = 14;
    public const int time = 15;
    public const int ghosts = 16;
    public const int chickenLegs = 17;
    public const int landings = 18;
    #endregion
    #endregion

    private void Awake() {
        counters = new Dictionary<int, int>();
        ids = new Dictionary<int, List<int>>();
    }

    private void Update() {
        // Copies counters into the public fields each frame so they can be watched in the
        // inspector.
        _kills = Val(kills);
        _bulletsFired = Val(bulletsFired);
        _bulletHits = Val(bulletHits);
        _coinsTotal = Val(coinsTotal);
        _upgrades = Val(upgrades);
        _jumps = Val(jumps);
        _dashes = Val(dashes);
        _headbops = Val(headbops);
        _levelsBeat = Val(levelsBeat);
        _headsPickedUp = Val(headsPickedUp);
        _gunsPickedUp = Val(gunsPickedUp);
        _backpacksPickedUp = Val(backpacksPickedUp);
        _enemiesHurt = Val(enemiesHurt);
        _catsBopped = Val(catsBopped);
        _score = Val(score);
        _time = Val(time);
        _chickenLegs = Val(chickenLegs);
        _landings = Val(landings);
    }

    public void AddTo(int key) => AddTo(key, 1);

    public void AddTo(int key, int value) {
        if (!counters.ContainsKey(key)) {
            counters.Add(key, 0);
        }

        counters[key] += value;
        // Each change also goes to the saved totals, which are ignored if no GameStats exists yet.
        GameStats.AddTo(key, value);
    }

    /// <summary>
    /// adds the game object to a list with its instance id as the key. To keep track of unique objects on a global scale.
    /// </summary>
    public void AddTo(int key, GameObject subject) {
        // Instance ids differ between objects, even of the same kind.
        AddTo(key, subject.GetInstanceID(), 1);
    }

    /// <summary>
    /// adds the id to the id dictionary list
    /// </summary>
    public void AddToList(int key, int id, int val) {
        AddTo(key, id, val);
    }

    /// <summary>
    /// adds 1 to the id dictionary list (useful for things like recyled guns because you need one with lvl up and one without)
    /// </summary>
    public void AddToList(int key, int id) {
        AddTo(key, id, 1);
    }

    /// <summary>
    /// adds the game object to a list with its instance id as the key. To keep track of unique objects on a global scale.
    /// </summary>
    public void AddTo(int key, GameObject subject, int value) {
        AddTo(key, subject.GetInstanceID(), value);
    }

    /// <summary>
    /// adds (value) to the (counter) if (id) is not already used.
    /// </summary>
    public void AddTo(int key, int id, int value) {
        // A repeated id is ignored, so both the per-player counter and the saved total rise only
        // once per id.
        if (!ids.ContainsKey(key)) {
            ids.Add(key, new List<int>());
        }

        if (ids[key].Contains(id)) {
            return;
        }

        ids[key].Add(id);
        AddTo(key, value);
    }

    public int Val(int key) {
        if (counters.ContainsKey(key)) {
            return counters[key];
        }

        return 0;
    }

    /// <summary>
    /// returns the total ammount of unique game objects (conceptual, id kept between levels)
    /// </summary>
    public List<int> ValList(int key) {
        if (ids.ContainsKey(key)) {
            return ids[key];
        }

        // A missing key returns a new empty list not held in ids, so adding to it is lost.
        return new List<int>();
    }

    public void Flush(Ikk owner) {
        // The id list is rebuilt from what the owner currently holds. Only the list is reset; the
        // counters are left as they are.
        if (ids.ContainsKey(IkkStats.upgrades)) { //we need to clear this from time to time otherwise it just grows because of id instanceids being never the same
            ids[IkkStats.upgrades].Clear();
            if (owner.BACKPACK != null) {
                foreach (var u in owner.BACKPACK.UPGRADES) {
                    // Uses the type as the id, so two items of one type count once. The ids are
                    // added with a value of 0, so the counters and saved totals stay.
                    AddTo(IkkStats.upgrades, (int)u.upgradeType, 0);
                }
            }
        }

        if (ids.ContainsKey(IkkStats.headsPickedUp)) {
            ids[IkkStats.headsPickedUp].Clear();
            if (owner.HEAD != null) {
                AddTo(IkkStats.headsPickedUp, (int)owner.HEAD.headType, 0);
            }
        }

        if (ids.ContainsKey(IkkStats.gunsPickedUp)) {
            ids[IkkStats.gunsPickedUp].Clear();
            if (owner.GUN != null) {
                AddTo(IkkStats.gunsPickedUp, (int)owner.GUN.gunType, 0);
            }
        }
    }
}

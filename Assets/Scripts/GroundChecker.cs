/*
 * Tracks the corpses, snowballs and player inside this object's 2D trigger and publishes them in
 * static fields that every instance writes to and other classes read. Trigger enter and stay add
 * entries, and exit removes them. Each instance also keeps private copies of what it added, so
 * that when the linked ice breaks it can take back only its own entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundChecker : MonoBehaviour
{
    /// <summary>
    /// Rigidbodies of corpses inside any checker; IceGiant reads this list and prunes destroyed
    /// entries from it.
    /// </summary>
    public static List<Rigidbody2D> GROUND_CORPSES_LIST = new List<Rigidbody2D>();

    public static List<Rigidbody2D> SNOWBALL_LIST = new List<Rigidbody2D>();

    public static Prisoner GROUND_PRISONER;

    [SerializeField]
    private DestroyIceBox _ice;

    private Prisoner _groundPrisoner;

    /// <summary>
    /// Holds only what this instance itself added; Clear uses it to remove exactly those entries
    /// from the static lists.
    /// </summary>
    private List<Corpse> _groundCorpsesList = new List<Corpse>();
    private List<Rigidbody2D> _snowballList = new List<Rigidbody2D>();

    private void Awake() {
        Init();
    }

    private void Init() {
        if (_ice) {
            // Without an assigned ice object the lists are never bulk-cleared, and entries leave
            // only through trigger exit.
            _ice.breakEvent += IceOnBreakEvent;
        }
    }

    private void IceOnBreakEvent(GameObject sender, EventBase.EventType eventType) {
        Clear();
    }

    private void AddGroundCorpse(Corpse corpse) {
        // A body already listed by another checker is not recorded locally, so this instance's
        // Clear will not remove it, though its exit still will.
        if (GROUND_CORPSES_LIST.Contains(corpse.rigidbody2D)) {
            return;
        }
        GROUND_CORPSES_LIST.Add(corpse.rigidbody2D);
        _groundCorpsesList.Add(corpse);
    }


    private void RemoveGroundCorpse(Corpse corpse) {
        if (!GROUND_CORPSES_LIST.Contains(corpse.rigidbody2D)) {
            return;
        }
        GROUND_CORPSES_LIST.Remove(corpse.rigidbody2D);
        _groundCorpsesList.Remove(corpse);
    }

    private void AddGroundPrisoner(Prisoner pri) {
        GROUND_PRISONER = pri;
        _groundPrisoner = pri;
    }

    /// <summary>
    /// The argument is not used: any exit of a Player-tagged collider while a prisoner is set
    /// empties the shared slot.
    /// </summary>
    private void RemoveGroundPrisoner(Prisoner pri) {
        GROUND_PRISONER = null;
        _groundPrisoner = null;
    }

    private void AddSnowball(Rigidbody2D rigidbody2D) {
        if (SNOWBALL_LIST.Contains(rigidbody2D)) {
            return;
        }
        SNOWBALL_LIST.Add(rigidbody2D);
        _snowballList.Add(rigidbody2D);
    }

    private void RemoveSnowball(Rigidbody2D rigidbody2D) {
        if (!SNOWBALL_LIST.Contains(rigidbody2D)) {
            return;
        }
        SNOWBALL_LIST.Remove(rigidbody2D);
        _snowballList.Remove(rigidbody2D);
    }


    private void Clear() {
        for (int i = 0; i < _groundCorpsesList.Count; i++) {
            GROUND_CORPSES_LIST.Remove(_groundCorpsesList[i].rigidbody2D);
        }
        _groundCorpsesList.Clear();

        for (int i = 0; i < _snowballList.Count; i++) {
            SNOWBALL_LIST.Remove(_snowballList[i]);
        }
        _snowballList.Clear();

        // Unity's object truth test is false for destroyed objects; the shared slot is cleared
        // only when this instance also holds a prisoner.
        if (_groundPrisoner && GROUND_PRISONER) {
            _groundPrisoner = null;
            GROUND_PRISONER = null;
        }
    }

    private void OnTriggerEnter2D(Collider2D collider) {


        CommonTriggerEnter(collider);

    }

    private void OnTriggerStay2D(Collider2D collider) {
        // Stay repeats the add logic every physics step, so objects still inside after Clear are
        // re-added at once; the Contains checks keep each body listed only once.
        CommonTriggerEnter(collider);
    }

    
    private void OnTriggerExit2D(Collider2D collider) {
        if (collider.CompareTag("Corpse")) {
            Corpse corpse = collider.GetComponent<Corpse>();
            RemoveGroundCorpse(corpse);
        }

        if (GROUND_PRISONER && collider.CompareTag("Player")) {
            Prisoner pri = collider.GetComponent<Prisoner>();
            RemoveGroundPrisoner(pri);
        }

        if (collider.CompareTag("SnowBall")) {
            RemoveSnowball(collider.GetComponent<Rigidbody2D>());
        }

    }

    private void CommonTriggerEnter(Collider2D collider) {
        if (collider.CompareTag("Corpse")) {
            Corpse corpse = collider.GetComponent<Corpse>();
            AddGroundCorpse(corpse);
        }

        // Only one prisoner slot exists, and further Player contacts are ignored while it is
        // filled. The Prisoner is taken from the collider's parent here, but from the collider
        // itself on exit.
        if (!GROUND_PRISONER && collider.CompareTag("Player")) {
            Prisoner pri = collider.transform.parent.GetComponent<Prisoner>();
            AddGroundPrisoner(pri);
        }

        if (collider.CompareTag("SnowBall")) {
            AddSnowball(collider.GetComponent<Rigidbody2D>());

        }
    }


}

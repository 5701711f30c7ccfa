/*
 * Keeps one instance of the _ball prefab for each tracked Leap hand and moves it with the palm.
 * The handlers subscribed in Start create a ball when LeapData reports a hand and destroy it when
 * the hand is lost, keyed by hand id. OnDestroy removes the same delegates kept in the fields.
 * Update maps each palm into the interaction box and scales it by _range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnergyMotion : MonoBehaviour
{
    public GameObject _ball = null;
    public Vector3 _range = new Vector3(5f, 5f, 5f);


    private Dictionary<int, GameObject> _balls = new Dictionary<int, GameObject>();
    private Action<Leap.Hand> _onHandFound;
    private Action<Leap.Hand> _onHandLost;

    void Awake()
    {
    }

    void Start()
    {
        LeapData.OnHandFound += (_onHandFound = (hand) =>
        {
            print("fountd:" + hand.PalmPosition);
            // If a found event arrives for an id that is already present, Dictionary.Add throws.
            _balls.Add(hand.Id, Instantiate(_ball) as GameObject);

        });

        LeapData.OnHandLost += (_onHandLost = (hand) =>
        {
            print("lost:" + hand.PalmPosition);
            if (_balls.ContainsKey(hand.Id))
            {
                Destroy(_balls[hand.Id]);
            }
            _balls.Remove(hand.Id);
        });
    }

    void OnDestroy()
    {
        LeapData.OnHandFound -= _onHandFound;
        LeapData.OnHandLost -= _onHandLost;
    }

    void Update()
    {    
        var hands = LeapData.hands;
        if (0 < hands.Count)
        {
            foreach (var hand in hands)
            {
                print(string.Format("real:{0}:{1}", hand.Id, hand.StabilizedPalmPosition));
                var interactBox = LeapData.controller.Frame().InteractionBox;
               
                var relativePos = interactBox.NormalizePoint(hand.StabilizedPalmPosition);
                print(string.Format("map:{0}:{1}", hand.Id, relativePos));

                if (_balls.ContainsKey(hand.Id))
                {
                    // The converted position is scaled per axis by _range. With the default (5, 5,
                    // 5), a component of 0.5 becomes 2.5.
                    _balls[hand.Id].transform.position = (Vector3.Scale(LeapData.ToUnity(relativePos, false), _range));
                }
            }
        }
    }

    void OnGUI()
    {
        var rc = new Rect(10, 10, 100, 20);
        foreach(var ele in _balls)
        {
            GUI.Label(rc, string.Format("{0}:{1}", ele.Key, ele.Value.transform.position));
            // Each label is drawn 20 pixels below the previous one.
            rc.y += rc.height;
        }
    }
}

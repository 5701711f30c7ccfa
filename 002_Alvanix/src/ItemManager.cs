/*
 * Holds a race's items as children. In Start it activates only the child folder named Pattern plus
 * the selected number and deactivates the other Pattern folders. It registers itself on the
 * scene's RaceManager in Awake, and its lookups return the items found among its children.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    const string PatternFolder = "Pattern";

    public int pattern;

    public int CoinNum
    {
        get
        {
            // GetComponentsInChildren skips inactive objects by default, so coins in deactivated
            // pattern folders are not counted.
            ItemCoin[] coins = gameObject.GetComponentsInChildren<ItemCoin>();
            if (coins == null)
                return 0;
            return coins.Length;
        }
    }

    public T[] GetAllItems<T>() where T : MirarixItem
    {
        return this.GetComponentsInChildren<T>();
    }

    void Awake()
    {
        // Requires a RaceManager in the scene.
        RaceManager module = FindObjectOfType(typeof(RaceManager)) as RaceManager;
        module.ItemManager = this;
    }

	// Use this for initialization
	void Start ()
    {
        foreach (Transform itr in this.transform)
        {
            // Folder names must start with Pattern and the rest must parse as an integer, or
            // int.Parse throws: Pattern10 with pattern 10 is activated. Children with other names
            // are left as they are.
            if (itr.gameObject.name.IndexOf(PatternFolder) == 0)
            {
                if (int.Parse(itr.gameObject.name.Substring(PatternFolder.Length)) == this.pattern)
                {
                    itr.gameObject.SetActive(true);
                }
                else
                {
                    itr.gameObject.SetActive(false);
                }
            }
        }
	}
    void OnDestroy()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
    void FixedUpdate()
    {
    }
    void LateUpdate()
    {
    }
    void OnTriggerEnter(Collider other)
    {
    }
    void OnTriggerExit(Collider other)
    {
    }
    void OnTriggerStay(Collider other)
    {
    }
    void OnApplicationQuit()
    {
    }
    void OnApplicationPause(bool pause)
    {
    }
    void OnApplicationFocus(bool pause)
    {
    }
}

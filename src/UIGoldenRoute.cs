/*
 * Shows the saved golden trade routes three at a time in fixed entry slots. OnForward and
 * OnBackward move the start index by three and wrap it around the route count.
 */
using UnityEngine;

public class UIGoldenRoute : MonoBehaviour
{
    public UILabel[] counts;
    public UILabel[] names;
    public UILabel[] froms;
    public UILabel[] tos;
    public UITexture[] icons;
    public UISprite[] cover1s;
    public UISprite[] cover2s;
    public GameObject[] entries;

    public GameObject leftBtn;
    public GameObject rightBtn;
    public GameObject backPanel;

    private int current;
    // Use this for initialization
    void Start()
    {
        ChangeEntry(current);
        Show(true);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void ChangeEntry(int _from)
    {
        // The slot index is i minus _from: with 7 routes and _from 6, slot 0 shows route 6 and
        // slots 1 and 2 are hidden.
        for (int i = _from; i < _from + 3; i++)
        {
            int index = i - _from;

            if (i < SavedDataManager.Instance.goldenTradeRoutes.Count)
            {
                entries[index].SetActiveRecursively(true);

                GoldenTradeRoute gtr = (GoldenTradeRoute)SavedDataManager.Instance.goldenTradeRoutes[i];
                Item item = DataManager.Instance.GetItem(gtr.itemId);

                froms[index].text = gtr.from;
                tos[index].text = gtr.to;

                icons[index].material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", item.icon)));

                // Undiscovered routes keep both covers on and get a blank name; the count label
                // shows the zero-based route index.
                cover1s[index].enabled = !gtr.discovered;
                cover2s[index].enabled = !gtr.discovered;

                counts[index].text = string.Format("{0}", i);

                if (gtr.discovered)
                {
                    names[index].text = item.name;
                }
                else
                {
                    names[index].text = string.Empty;
                }
            }
            else
            {
                entries[index].SetActiveRecursively(false);
            }

        }
    }
    
    void OnBackward()
    {
        current -= 3;
        if (current < 0)
        {
            // Wraps by adding the count and clamps at 0: with 7 routes, 0 becomes -3 and then 4;
            // with no routes it stays 0.
            current = Mathf.Max(0, current + SavedDataManager.Instance.goldenTradeRoutes.Count);
        }
        ChangeEntry(current);
    }

    void OnForward()
    {
        current += 3;
        if (current >= SavedDataManager.Instance.goldenTradeRoutes.Count)
        {
            // Wrapping subtracts the count, so pages do not have to start at multiples of three:
            // with 7 routes, 6 becomes 9 and then 2.
            current -= SavedDataManager.Instance.goldenTradeRoutes.Count;
        }
        ChangeEntry(current);
    }

    public void Show(bool _status)
    {
    }
}

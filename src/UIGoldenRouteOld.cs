/*
 * Builds a scrolling list of legacy GUI buttons, one for each saved golden trade route. Discovered
 * routes use a prefab that shows the item name, the icon and both ends; undiscovered ones use a
 * prefab that shows only the ends. Each button is placed lower according to its index, parented to
 * the UIScroll child and queued in route order. The whole queue then goes to the scroll in one
 * AddButtons call.
 */
using UnityEngine;
using System.Collections;

public class UIGoldenRouteOld : MonoBehaviour
{
    private UIScroll scroll;
    private Queue buttons = new Queue();

    public UIMenuButton backBtn;

    // Use this for initialization
    void Start()
    {
        scroll = GetComponentInChildren<UIScroll>();
        scroll.itemPosition = new Vector3(.5f, 0, 120);

        for (int i = 0; i < SavedDataManager.Instance.goldenTradeRoutes.Count; i++)
        {
            GoldenTradeRoute gtr = (GoldenTradeRoute)SavedDataManager.Instance.goldenTradeRoutes[i];
            Item item = DataManager.Instance.GetItem(gtr.itemId);

            GameObject go = null;
            if (gtr.discovered)
            {
                go = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI RouteButton"), Vector3.zero, Quaternion.identity);

                GUIText txtName = go.transform.Find("GUI Item").GetComponent<GUIText>();
                txtName.text = item.name;

                GUIText txtFrom = go.transform.Find("GUI From").GetComponent<GUIText>();
                txtFrom.text = gtr.from;

                GUIText txtTo = go.transform.Find("GUI To").GetComponent<GUIText>();
                txtTo.text = gtr.to;

                GUITexture icon = go.transform.Find("GUI Icon").GetComponent<GUITexture>();
                icon.texture = (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", item.icon));
            }
            else
            {
                go = (GameObject)Instantiate(Resources.Load("Main Game UI/GUI RouteButtonUndiscovered"), Vector3.zero, Quaternion.identity);

                GUIText txtFrom = go.transform.Find("GUI From").GetComponent<GUIText>();
                txtFrom.text = gtr.from;

                GUIText txtTo = go.transform.Find("GUI To").GetComponent<GUIText>();
                txtTo.text = gtr.to;
            }

            UIMenuButton btn = go.GetComponent<UIMenuButton>();

            GUITexture guiTex = go.GetComponent<GUITexture>();
            // The height term reads the prefab's own inset before this assignment replaces it:
            // with rect y 400, height 60 and padding 10, button 2 sits at y 260.
            guiTex.pixelInset = new Rect(Constant.goldenRouteButtonRect.x, Constant.goldenRouteButtonRect.y - (guiTex.pixelInset.height + Constant.padding) * i, 
                                         Constant.goldenRouteButtonRect.width, Constant.goldenRouteButtonRect.height);
            // pixelInset now holds the rect assigned above, so here the height term is
            // goldenRouteButtonRect.height.
            btn.targetPosition = new Vector2(Constant.goldenRouteButtonRect.x, Constant.goldenRouteButtonRect.y - (guiTex.pixelInset.height + Constant.padding) * i);
            btn.transform.parent = scroll.transform;
            // The queue order matches the route index i.
            buttons.Enqueue(btn);
        }
        scroll.AddButtons(buttons, true, 14, 11);

        backBtn.Show(0, .5F);
    }

    // Update is called once per frame
    void Update()
    {

    }
}

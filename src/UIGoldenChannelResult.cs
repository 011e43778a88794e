/*
 * Plays a golden trade route reveal. Start shows three animated widgets. After four seconds,
 * Update hides them once and asks the StarportSceneManagerNew on the GameController to show a
 * message naming itemName and the route's two ends. The object removes itself after four and a
 * half seconds.
 */
using UnityEngine;

public class UIGoldenChannelResult : MonoBehaviour
{
    public UIAnimatedWidget guiGoldenChannel;
    public UIAnimatedWidget guiGoldenChannelLeft;
    public UIAnimatedWidget guiGoldenChannelRight;

    public GoldenTradeRoute route;
    public string itemName;
    
    private Rect levelBarPixelInset;
    private Level currentLevel;
    private int currentPopupItem;
    private float itemPopupInterval = .5F;
    float accumulatedTime;

    private float showResultTime = 4;
    private float disappearTime = 4.5F;
    private float barLength = -1;
    private bool resultShown = false;
    private bool resultDisappeared = false;

    // Use this for initialization
    void Start()
    {
        guiGoldenChannel.Show(0, 1);
        guiGoldenChannelLeft.Show(1, 0.5f);
        guiGoldenChannelRight.Show(1, 0.5f);

        accumulatedTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        accumulatedTime += Time.deltaTime;
        if (accumulatedTime > showResultTime)
        {
            if (!resultShown)
            {
                resultShown = true;
                guiGoldenChannel.HideRight(0, 0.5f);
                guiGoldenChannelLeft.Hide(0, 0.5f);
                guiGoldenChannelRight.Hide(0, 0.5f);
                StarportSceneManagerNew manager = GameObject.FindWithTag("GameController").GetComponent<StarportSceneManagerNew>();
                manager.MessageDialog("Info", string.Format("Item Sold. You discovered a golden trade route: Buy {0} from {1} and sell in {2}", itemName, route.from, route.to), "OnOK", null);
            }
            else if (accumulatedTime > disappearTime)
            {
                Destroy(gameObject);
            }
        }
    }
}

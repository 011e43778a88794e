/*
 * Help panel that blanks all its GUIText labels at start and caches the LoadScene found on the
 * GameController. Show(true) and Show(false) move the back button and the background in or out
 * together, using the same timing arguments.
 */
using UnityEngine;

public class UIHelp : MonoBehaviour
{
    public GUIText[] texts;
    public UIMenuButton backBtn;
    public UIAnimatedWidget bg;
    private LoadScene loadScene;

    // Use this for initialization
    void Start()
    {
        GameObject go = (GameObject)GameObject.FindWithTag("GameController");
        loadScene = go.GetComponent<LoadScene>();

        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text = string.Empty;
        }
    }

    public void Show(bool _status)
    {
        if (_status)
        {
            backBtn.Show(0, 0.5F);
            bg.Show(0, 0.5F);
        }
        else
        {
            backBtn.Hide(0, 0.5F);
            bg.Hide(0, 0.5F);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}

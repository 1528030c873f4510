/*
 * Toggles a fan of three social share buttons out of and back into this button, animating their
 * positions and transparency over 0.2 seconds in a coroutine. While the fan is open, the four
 * BoxColliders are disabled and their sprites dimmed to 20% alpha so they cannot be clicked behind
 * it, and closing restores them. The moving flag keeps toggles from overlapping, and this button's
 * own sprite switches between the share and close images to show the current state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShareButton : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake, so other scripts reach the most recently awakened instance.
    /// </summary>
    public static ShareButton Instance;

    [SerializeField]
    private Sprite shareSprite;
    [SerializeField]
    private Sprite closeSprite;
    public Transform twitterButton;
    public Transform facebookButton;
    public Transform LINEButton;

    /// <summary>
    /// True while the coroutine runs; ShareCall ignores every call until it clears.
    /// </summary>
    private bool moving = false;

    /// <summary>
    /// Start points of all three buttons, all equal to this button's local position, so the fan
    /// grows out of and collapses back into it.
    /// </summary>
    Vector3 twitterFrom;
    Vector3 facebookFrom;
    Vector3 LINEFrom;

    /// <summary>
    /// Open positions, set in the inspector, in the buttons' local space.
    /// </summary>
    public Vector3 twitterTo;
    public Vector3 facebookTo;
    public Vector3 LINETo;

    public BoxCollider home;
    public BoxCollider menu;
    public BoxCollider replay;
    public BoxCollider next;

    void Awake()
    {
        Instance = this;
    }

    void Start () 
    {
        twitterFrom = facebookFrom = LINEFrom = transform.localPosition;
	}

    public void ShareCall()
    {
        if (moving)
            return;

        StartCoroutine(ShareCallCor());
    }

    IEnumerator ShareCallCor()
    {
        moving = true;

        float timer = Time.time;
        float moveTime = 0.2f;
        Color color = new Color(1, 1, 1, 0);

        // The twitter button's active state stands for the whole fan: active means open, so this
        // branch closes it.
        if (twitterButton.gameObject.activeInHierarchy)
        {
            while (Time.time - timer < moveTime)
            {
                // Runs from 0 to just under 1; e.g. 0.05 s in gives 0.25, placing each button a
                // quarter of the way from its To back toward its From position with alpha 0.75.
                float current = (Time.time - timer) / moveTime;

                twitterButton.localPosition = twitterFrom * current + twitterTo * (1 - current);
                facebookButton.localPosition = facebookFrom * current + facebookTo * (1 - current);
                LINEButton.localPosition = LINEFrom * current + LINETo * (1 - current);

                color.a = 1 - current;
                twitterButton.GetComponent<Image>().color = color;
                facebookButton.GetComponent<Image>().color = color;
                LINEButton.GetComponent<Image>().color = color;

                // Yields once per frame so the movement is spread over the frames of the 0.2 s.
                yield return new WaitForEndOfFrame();
            }

            color.a = 0;
            twitterButton.GetComponent<Image>().color = color;
            facebookButton.GetComponent<Image>().color = color;
            LINEButton.GetComponent<Image>().color = color;

            // Deactivated only after the fade, which also makes the next call take the opening
            // branch.
            twitterButton.gameObject.SetActive(false);
            facebookButton.gameObject.SetActive(false);
            LINEButton.gameObject.SetActive(false);

            home.enabled = true;
            menu.enabled = true;
            replay.enabled = true;
            next.enabled = true;

            // Only alpha is changed, but home's colour is written to all four, so all of them take
            // home's RGB.
            Color c = home.GetComponent<SpriteRenderer>().color;
            c.a = 1;
            home.GetComponent<SpriteRenderer>().color = c;
            menu.GetComponent<SpriteRenderer>().color = c;
            replay.GetComponent<SpriteRenderer>().color = c;
            next.GetComponent<SpriteRenderer>().color = c;

            GetComponent<Image>().sprite = shareSprite;
        }
        else
        {
            // Activated before animating so they are visible during it; this also flips the branch
            // for the next call.
            twitterButton.gameObject.SetActive(true);
            facebookButton.gameObject.SetActive(true);
            LINEButton.gameObject.SetActive(true);
            home.enabled = false;
            menu.enabled = false;
            replay.enabled = false;
            next.enabled = false;

            Color c = home.GetComponent<SpriteRenderer>().color;
            c.a = 0.2f;
            home.GetComponent<SpriteRenderer>().color = c;
            menu.GetComponent<SpriteRenderer>().color = c;
            replay.GetComponent<SpriteRenderer>().color = c;
            next.GetComponent<SpriteRenderer>().color = c;

            GetComponent<Image>().sprite = closeSprite;

            while (Time.time - timer < moveTime)
            {
                float current = (Time.time - timer) / moveTime;

                twitterButton.localPosition = twitterTo * current + twitterFrom * (1 - current);
                facebookButton.localPosition = facebookTo * current + facebookFrom * (1 - current);
                LINEButton.localPosition = LINETo * current + LINEFrom * (1 - current);

                color.a = current;
                twitterButton.GetComponent<Image>().color = color;
                facebookButton.GetComponent<Image>().color = color;
                LINEButton.GetComponent<Image>().color = color;

                yield return new WaitForEndOfFrame();
            }

            // The loop exits before current reaches 1, so positions are snapped to their exact
            // end.
            twitterButton.localPosition = twitterTo;
            facebookButton.localPosition = facebookTo;
            LINEButton.localPosition = LINETo;
        }

        // In the closing branch the buttons are already inactive, so this only sets their colour
        // for next time; the opening loop overwrites it from its first frame.
        color.a = 1;
        twitterButton.GetComponent<Image>().color = color;
        facebookButton.GetComponent<Image>().color = color;
        LINEButton.GetComponent<Image>().color = color;
        moving = false;
    }
}

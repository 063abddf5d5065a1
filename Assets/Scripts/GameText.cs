/*
 * Cross-fades two child Text labels, PlayerName and Dialogue, to new strings. ChangeText stores
 * the pending string and sets a flag; Update then fades the label out, swaps the text at zero
 * alpha, and fades it back in. A dialogue line that has been shown fades away on its own after
 * dialogueDisplayTime. Both labels start fully transparent.
 */
using UnityEngine.UI;
using UnityEngine;

public class GameText : MonoBehaviour
{
    [HideInInspector]
    public enum TextType
    {
        PLAYER_NAME,
        DIALOGUE,
    }

    /// <summary>
    /// This is the total length of one swap, half fading out and half fading in, so a value of 2
    /// fades at 1 alpha per second.
    /// </summary>
    [SerializeField]
    private float changeTime = 2;
    [SerializeField]
    private float dialogueDisplayTime = 3;

    private float disappearTimer = 0;

    private Text playerName;
    private Text dialogue;

    private bool startChangePlayerName = false;
    private bool startChangeDialogue = false;

    private bool hasChangedPlayerName = false;
    private bool hasChangedDialogue = false;

    private string newPlayerName;
    private string newDialogue;

    private void Start()
    {
        // Both labels must exist as direct children; Start hides them before the first Update
        // reads their alpha.
        playerName = this.transform.Find("PlayerName").GetComponent<Text>();
        dialogue = this.transform.Find("Dialogue").GetComponent<Text>();

        playerName.color = new Color(playerName.color.r, playerName.color.g, playerName.color.b, 0);
        dialogue.color = new Color(dialogue.color.r, dialogue.color.g, dialogue.color.b, 0);
    }

    private void Update()
    {
        if(startChangePlayerName)
        {
            if (!hasChangedPlayerName)
            {
                // Alpha is not clamped, so it may dip below 0 on the last frame before the text is
                // swapped.
                playerName.color -= new Color(0, 0, 0, (1 / (changeTime / 2)) * Time.deltaTime);
                if (playerName.color.a <= 0)
                {
                    playerName.text = newPlayerName;
                    hasChangedPlayerName = true;
                }
            }
            else
            {
                playerName.color += new Color(0, 0, 0, (1 / (changeTime / 2)) * Time.deltaTime);
                if (playerName.color.a >= 1)
                {
                    // As soon as the name finishes fading in, a new name change is queued, so the
                    // name label keeps cycling.
                    startChangePlayerName = false;
                    newPlayerName = null;
                    hasChangedPlayerName = false;
                    //仅演示
                    ChangeText(TextType.PLAYER_NAME, "演示多句转换,上一帧时间：" + Time.deltaTime);
                }
            }
        }
        if (startChangeDialogue)
        {
            if (!hasChangedDialogue)
            {
                dialogue.color -= new Color(0, 0, 0, (1 / (changeTime / 2)) * Time.deltaTime);
                if (dialogue.color.a <= 0)
                {
                    dialogue.text = newDialogue;
                    hasChangedDialogue = true;
                }
            }
            else
            {
                dialogue.color += new Color(0, 0, 0, (1 / (changeTime / 2)) * Time.deltaTime);
                if (dialogue.color.a >= 1)
                {
                    startChangeDialogue = false;
                    newDialogue = null;
                    hasChangedDialogue = false;
                }
            }
        }

        Debug.Log(startChangeDialogue + " " +dialogue.color.a);

        // The fade-away applies only while no swap is running. The timer counts while the line is
        // visible, and the fade then runs at the same rate as a swap.
        if (!startChangeDialogue)
        {
            if (dialogue.color.a > 0)
            {
                disappearTimer += Time.deltaTime;
                if (disappearTimer >= dialogueDisplayTime)
                {
                    dialogue.color -= new Color(0, 0, 0, (1 / (changeTime / 2)) * Time.deltaTime);

                    // Resetting at zero readies the timer for the next line, and ChangeDialogue
                    // also resets it so a new line gets its full display time.
                    if (dialogue.color.a <= 0)
                        disappearTimer = 0;
                }
            }
        }
    }

    /// <summary>
    /// 改变文字
    /// </summary>
    /// <param name="type">类型</param>
    /// <param name="str">改变的字符串</param>
    public void ChangeText(TextType type, string str)
    {
        switch (type)
        {
            case TextType.PLAYER_NAME:
                ChangePlayerName(str);
                break;
            case TextType.DIALOGUE:
                ChangeDialogue(str);
                    break;
        }
    }
    private void ChangePlayerName(string str)
    {
        // Calling again before the fade-out ends just replaces the pending string; the fade
        // already under way continues.
        newPlayerName = str;
        startChangePlayerName = true;
    }
    private void ChangeDialogue(string str)
    {
        newDialogue = str;
        startChangeDialogue = true;
        disappearTimer = 0;
    }
}

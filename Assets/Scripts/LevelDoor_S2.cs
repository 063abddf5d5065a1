/*
 * Chapter-two door that enters a level by playing an animation and loading the scene after a
 * delay, and shows a fixed localized title.
 */
using UnityEngine;

public class LevelDoor_S2 : LevelDoor
{
    [SerializeField] Animator _animator;
    [SerializeField] string _enterAnimName = "EnterGame";
    [SerializeField] float _enterAnimLength = 1.0f;
    protected override void InitVariable()
    {
        base.InitVariable();
    }

    public override void EnterGame()
    {
        Time.timeScale = 1;
        Prisoner_LvRoom.instance.enabled = false;

        // Plays on animator layer 1, then calls LoadScene by name after the clip length plus 0.5
        // s, e.g. 1.5 s with the default.
        _animator.Play(_enterAnimName, 1);
        Invoke("LoadScene", _enterAnimLength + 0.5f);
    }
    protected override void UseDoor(bool bUse)
    {
        base.UseDoor(bUse);
        int result = PlayerPrefs.GetInt("Language", 0);
        if (result == 1)
        {// 英文
            _tipObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Localization/EN/Title_S2");
        }
        else
        {// 中文
            _tipObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Localization/CN/Title_S2");
        }
    }
}

/*
 * Chapter-three door that differs from the base only in its localized tip sprite.
 */
using UnityEngine;

public class LevelDoor_S3 : LevelDoor
{
    protected override void InitVariable()
    {
        base.InitVariable();
    }

    protected override void UseDoor(bool bUse)
    {
        // Saved language 1 loads the English title, any other value the Chinese one.
        base.UseDoor(bUse);
        int result = PlayerPrefs.GetInt("Language", 0);
        if (result == 1)
        {// 英文
            _tipObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Localization/EN/Title_S3");
        }
        else
        {// 中文
            _tipObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Localization/CN/Title_S3");
        }
    }
}

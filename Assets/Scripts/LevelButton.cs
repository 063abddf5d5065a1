/*
 * Holds a level-select button's grid position, size, intro text and an optional level-name object,
 * and shows or hides the button's Image together with that object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    [Tooltip("关卡介绍文字")]
    [SerializeField]
    private string _introText;

    [Tooltip("关卡介绍图片")]
    public Sprite introSprite;

    //存放当前按钮生成时是第几行第几列
    [HideInInspector]
    public int row;
    [HideInInspector]
    public int column;

    private Image _image;

    private GameObject _levelName;

    private Vector2 _size;

    /// <summary>
    /// 获取关卡介绍文字
    /// </summary>
    /// <returns></returns>
    public string Get_introText()
    {
        return _introText;
    }

    public Vector2 Get_size()
    {
        return _size;
    }
    /// <summary>
    /// Init must run before Hide or Show, which use the Image cached here. The size is read only
    /// once, so later layout changes do not show up in Get_size.
    /// </summary>
    public void Init(int r,int c)
    {
        row = r;
        column = c;
        _image = GetComponent<Image>();
        _size = _image.rectTransform.sizeDelta;
    }
    public void Hide()
    {
        // The method acts only when the state actually changes, and the level-name object is
        // optional.
        if(_image.enabled)
        {
            _image.enabled = false;
            //比有些关卡要隐藏关卡名字图片
            if (_levelName)
            {
                _levelName.SetActive(false);
            }
        }
    }
    public void Show()
    {
        if(!_image.enabled)
        {
            _image.enabled = true;
            if (_levelName)
            {
                _levelName.SetActive(true);

            }
        }
    }

    public void SetLevelName(GameObject levelName)
    {
        _levelName = levelName;
    }
}

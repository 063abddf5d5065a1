/*
 * A single preview page whose four UI Images are switched on and off together; DisplayPad calls
 * Init(Sprite) once after creating it, then Active or Disactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayPage : MonoBehaviour
{
    [Header("组件配置")]
    [SerializeField] private Image _pageBG;
    [SerializeField] private Image _pageImage;
    [SerializeField] private Image _clearanceImage;
    [SerializeField] private Image _extraImage;

    [Header("初始化配置")]
    [SerializeField] private float _minAngle = -20f;
    [SerializeField] private float _maxAngle = 20f;

	private void Start()
    {
	}

    //========================================
    //初始化基层功能

    public void Init(Sprite bgSprite)
    {
        _pageBG.sprite = bgSprite;
        InitTransform();
    }

    /// <summary>
    /// The activation variant resets the transform and tilts only when needRandom is true, so a
    /// page shown again without it keeps its earlier angle.
    /// </summary>
    public void Init(bool needRandom)
    {
        InitTransform();

        if( needRandom )
            InitRandomAngle();
    }

    //变换方式
    private void InitTransform()
    {
        // Position and scale are reset on every call. The parent must exist, since its child count
        // gives the sibling index.
        transform.localPosition = Vector2.zero;
        transform.localScale = new Vector3( 1f, 1f, 1f);

        _pageBG.transform.localScale = new Vector3( 1f, 1f, 1f);
        _pageImage.transform.localScale = new Vector3( 1f, 1f, 1f);
        //置于最上层显示
        transform.SetSiblingIndex(transform.parent.childCount-1);
    }

    private void InitRandomAngle()
    {
        // Float Random.Range picks an angle around z within the Inspector range, by default -20 to
        // 20 degrees.
        float angle = Random.Range(_minAngle,_maxAngle);

        transform.localEulerAngles = new Vector3( 0f, 0f, angle );
    }

    public bool IsShowing()
    {
        // Only the background's flag is read; Active and Disactive set all four images together,
        // so it stands for the whole page.
        return _pageBG.enabled;
    }

    public void Active( Sprite sprite, Sprite clearanceState, Sprite extra, bool needRandom )
    {
        Init(needRandom);

        _pageBG.enabled = true;
        _pageImage.enabled = true;
        _pageImage.sprite = sprite;
        _clearanceImage.enabled = true;
        _clearanceImage.sprite = clearanceState;
        _extraImage.enabled = true;
        _extraImage.sprite = extra;
    }
   
    public void Disactive()
    {
        _pageBG.enabled = false;
        _pageImage.enabled = false;
        _clearanceImage.enabled = false;
        _extraImage.enabled = false;
    }
}

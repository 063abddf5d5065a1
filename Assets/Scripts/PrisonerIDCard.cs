/*
 * Manages a stack of prisoner ID cards whose view switches between fronts, which show information,
 * and backs, which show guidance. AddNewCard creates a front at the TargetPosition child with a
 * random offset and tilt, gives its Name, Charge and Photo children to the Prisoner, and then
 * tries to add a back. Each back uses the next text or image entry until UnlockCardBack reports
 * that the content is used up. cardType records the current view: ChangeCardType flips it, showing
 * one side and hiding the other, and adding a card always returns to the front view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrisonerIDCard : MonoBehaviour
{
    private enum CardType
    {
        INFORMATION,
        GUIDE
    }

    /// <summary>
    /// If any text entry is set, backs use text and the image array is ignored.
    /// </summary>
    [Header("内容属性"), SerializeField, Tooltip("卡牌背面的文字内容")] private string[] _cardBackTextContent;
    [SerializeField, Tooltip("卡牌背面的图片内容")] private Sprite[] _cardBackImageContent;

    /// <summary>
    /// x is the lower and y the upper bound passed to Random.Range.
    /// </summary>
    [Header("位置属性"), SerializeField, Tooltip("卡牌正面的X偏移范围")] private Vector2 _xOff;
    [SerializeField, Tooltip("卡牌正面的y偏移范围")] private Vector2 _yOff;
    [SerializeField, Tooltip("卡牌正面的旋转偏移范围")] private Vector2 _rotationOff;
    /// <summary>
    /// This is the step between stacked backs; older backs sit further along it.
    /// </summary>
    [SerializeField, Tooltip("卡牌背面的位置偏移")] private Vector3 _backPositionOff;

    [Header("Prefab部分"), SerializeField, Tooltip("卡牌正面的Prefab")] private GameObject _cardFrontPrefab;
    [SerializeField, Tooltip("卡牌背面的Prefab")] private GameObject _cardBackPrefab;

    private CardType cardType = CardType.INFORMATION;//设置一个变量，该变量用于记录当前是哪种类型的卡片在显示
    /// <summary>
    /// Only UnlockCardBack increases this count. It equals the number of content entries already
    /// used.
    /// </summary>
    private int _unlockCardsBackCount = 0;//该变量用于记录已经解锁了多少张反面
    private List<GameObject> _cardsFront = new List<GameObject>();//该变量用于记录正面的卡片
    private List<GameObject> _cardsBack = new List<GameObject>();//该变量用于记录反面的卡片

    /// <summary>
    /// 显示身份验证中切换卡片的方法（信息卡片<=>提示卡片）。
    /// 每次玩家按下切换按钮时，我们会进入下面两种判断：
    /// 1. cardType == CardType.INFORMATION时，此时显示卡片反面不显示卡片正面；
    /// 2. cardType == CardType.GUIDE时，此时显示卡片正面不显示卡片反面；
    /// </summary>
    public void ChangeCardType()
    {
        if (cardType == CardType.INFORMATION)
        {
            cardType = CardType.GUIDE;
            ShowCardBack();
        }
        else if (cardType == CardType.GUIDE)
        {
            cardType = CardType.INFORMATION;
            ShowCardFront();
        }
    }

    public bool UnlockCardBack()
    {
        // This refuses when the text array (if non-empty) or the image array (if non-empty) is
        // used up, or when both are empty. With 3 texts, the count goes 0, 1, 2, 3 and the fourth
        // call returns false. If both arrays are filled, the shorter one sets the cap.
        if (((_cardBackTextContent.Length != 0) && (_unlockCardsBackCount == _cardBackTextContent.Length)) || ((_cardBackImageContent.Length != 0) && (_unlockCardsBackCount == _cardBackImageContent.Length)) || (_cardBackTextContent.Length == 0 && _cardBackImageContent.Length == 0))
            return false;

        _unlockCardsBackCount++;
        return true;
    }

    /// <summary>
    /// 该方法显示卡片反面并隐藏卡片正面。
    /// </summary>
    private void ShowCardBack()
    {
        for (int i = 0; i < _unlockCardsBackCount; i++)
        {
            // This bound stops indexing past the list if the count was raised by a direct
            // UnlockCardBack call with no back added.
            if (i >= _cardsBack.Count)
                break;
            _cardsBack[i].SetActive(true);
        }
        HideCardFront();
    }

    /// <summary>
    /// 该方法隐藏卡片反面。
    /// </summary>
    public void HideCardBack()
    {
        for (int i = 0; i < _cardsBack.Count; i++)
        {
            _cardsBack[i].SetActive(false);
        }
    }

    /// <summary>
    /// 该方法显示卡牌正面并隐藏卡牌反面。
    /// </summary>
    private void ShowCardFront()
    {
        for (int i = 0; i < _cardsFront.Count; i++)
        {
            _cardsFront[i].SetActive(true);
        }
        HideCardBack();
    }

    /// <summary>
    /// 该方法隐藏卡片正面。
    /// </summary>
    public void HideCardFront()
    {
        for (int i = 0; i < _cardsFront.Count; i++)
        {
            _cardsFront[i].SetActive(false);
        }
    }

    /// <summary>
    /// 添加囚犯（添加新卡片）的方法。
    /// </summary>
    /// <param name="pri">新囚犯囚犯</param>
    public void AddNewCard(Prisoner pri)
    {
        // Resetting to INFORMATION keeps cardType in step with the visible fronts, so the next
        // ChangeCardType shows the backs.
        cardType = CardType.INFORMATION;
        ShowCardFront();

        GameObject card = Instantiate(_cardFrontPrefab, transform);
        RectTransform pos = transform.Find("TargetPosition").gameObject.GetComponent<RectTransform>();
        // Position and scale are copied from the TargetPosition child.
        card.GetComponent<RectTransform>().position = pos.position;
        card.GetComponent<RectTransform>().localScale = pos.localScale;

        // The float Random.Range includes both ends, so each card lands at a slightly different
        // spot and angle.
        card.transform.position += new Vector3(Random.Range(_xOff.x, _xOff.y), Random.Range(_yOff.x, _yOff.y), 0);
        card.transform.eulerAngles += new Vector3(0f, 0f, Random.Range(_rotationOff.x, _rotationOff.y));
        pri.SetPrisonerIDCard(card.transform.Find("Name").GetComponent<Text>(), card.transform.Find("Charge").GetComponent<Text>(), card.transform.Find("Photo").GetComponent<Image>());

        _cardsFront.Add(card);

        AddCardBack();
    }

    /// <summary>
    /// 增加卡片反面的方法。
    /// </summary>
    private void AddCardBack()
    {
        if (!UnlockCardBack())
            return;
        GameObject card = Instantiate(_cardBackPrefab, transform);
        RectTransform pos = transform.Find("TargetPosition").gameObject.GetComponent<RectTransform>();
        card.GetComponent<RectTransform>().position = pos.position;
        card.GetComponent<RectTransform>().localScale = pos.localScale;

        _cardsBack.Add(card);
        // The backs are re-stacked so the newest sits on the target. With 3 backs, index 0 is
        // offset by 2 × _backPositionOff, index 1 by 1 × _backPositionOff, and index 2 by none.
        for (int i = 0; i < _cardsBack.Count; i++)
        {
            _cardsBack[i].GetComponent<RectTransform>().position = (_cardsBack.Count - 1 - i) * _backPositionOff + pos.position;
        }

        if (_cardBackTextContent.Length != 0)
        {
            // UnlockCardBack has already incremented the count, hence the minus one: the first
            // back gets entry 0.
            card.transform.Find("Text").GetComponent<Text>().text = _cardBackTextContent[_unlockCardsBackCount - 1];
            card.transform.Find("Image").gameObject.SetActive(false);
        }
        else
        {
            card.transform.Find("Image").GetComponent<Image>().sprite = _cardBackImageContent[_unlockCardsBackCount - 1];
            card.transform.Find("Text").gameObject.SetActive(false);
        }
        // The back is created hidden because AddNewCard has just switched to the front view.
        card.SetActive(false);
    }
}

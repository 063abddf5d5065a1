/*
 * Records a TypewriterText's typing progress, text and picture on each save step so dialogue can
 * be rewound. Eleven values are pushed onto parallel lists. LoadTime reads the newest entry of
 * every list, applies it, and then removes it. During a rewind the text takes the load color, and
 * when recording resumes it takes the normal color.
 */
using System.Collections.Generic;
using UnityEngine;

public class TypewriterTextTimeLog : BaseTimeLog
{
    [Header("组件配置")]
    [SerializeField] private TypewriterText _typewriterText;

    /// <summary>
    /// Parallel stacks with one entry per SaveTime in each. LoadTime checks only _showingList for
    /// emptiness, so all eleven must stay the same length.
    /// </summary>
    private List<bool> _showingList = new List<bool>();
    private List<string> _contentList = new List<string>();
    private List<int> _currCountList = new List<int>();
    private List<float> _timerList = new List<float>();
    private List<float> _alphaList = new List<float>();
    private List<string> _textList = new List<string>();
    private List<float> _pictureAlphaList = new List<float>();
    private List<Sprite> _spriteList = new List<Sprite>();
    private List<Vector2> _sizeList = new List<Vector2>();
    private List<bool> _showPictureList = new List<bool>();
    private List<int> _narratorNumList = new List<int>();

    public override void SaveTime()
    {
        base.SaveTime();

        _showingList.Add(_typewriterText.showing);
        _contentList.Add(_typewriterText.content);
        _currCountList.Add(_typewriterText.currCount);
        _timerList.Add(_typewriterText.timer);
        _alphaList.Add(_typewriterText.text.color.a);
        _textList.Add(_typewriterText.text.text);
        _pictureAlphaList.Add(_typewriterText.picture.color.a);
        _spriteList.Add(_typewriterText.picture.sprite);
        _sizeList.Add(_typewriterText.picture.rectTransform.sizeDelta);
        _showPictureList.Add(_typewriterText.showPicture);
        _narratorNumList.Add(_typewriterText._narratorNum);
    }

    // 若成功读取返回true，否则返回false
    public override bool LoadTime()
    {
        // An empty history ends this text's rewind. EmptyEvent is raised and false is returned.
        if (_showingList.Count == 0)
        {
            EmptyEvent();
            return false;
        }

        base.LoadTime();

        _typewriterText.showing = _showingList[_showingList.Count - 1];
        _typewriterText.content = _contentList[_contentList.Count - 1];
        _typewriterText.currCount = _currCountList[_currCountList.Count - 1];
        _typewriterText.timer = _timerList[_timerList.Count - 1];

        // Alpha values are applied through the helper methods. The text and picture colors
        // themselves are not recorded.
        _typewriterText.ChangeTextAlpha(_alphaList[_alphaList.Count - 1]);
        _typewriterText.text.text = _textList[_textList.Count - 1];

        _typewriterText.ChangePictureAlpha(_pictureAlphaList[_pictureAlphaList.Count - 1]);
        _typewriterText.picture.sprite = _spriteList[_spriteList.Count - 1];
        // Restores the picture's size, which can differ from step to step.
        _typewriterText.picture.rectTransform.sizeDelta = _sizeList[_sizeList.Count - 1];
        _typewriterText.showPicture = _showPictureList[_showPictureList.Count - 1];
        _typewriterText._narratorNum = _narratorNumList[_narratorNumList.Count - 1];

        // Removal happens only after every list has been read, so all the Count - 1 reads above
        // refer to the same step.
        _showingList.RemoveAt(_showingList.Count - 1);
        _contentList.RemoveAt(_contentList.Count - 1);
        _currCountList.RemoveAt(_currCountList.Count - 1);
        _timerList.RemoveAt(_timerList.Count - 1);
        _alphaList.RemoveAt(_alphaList.Count - 1);
        _textList.RemoveAt(_textList.Count - 1);
        _pictureAlphaList.RemoveAt(_pictureAlphaList.Count - 1);
        _spriteList.RemoveAt(_spriteList.Count - 1);
        _sizeList.RemoveAt(_sizeList.Count - 1);
        _showPictureList.RemoveAt(_showPictureList.Count - 1);
        _narratorNumList.RemoveAt(_narratorNumList.Count - 1);

        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        // This assigns the whole normal color, replacing the text alpha restored by the last load.
        _typewriterText.text.color = _typewriterText.Get_normalColor();
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        _typewriterText.text.color = _typewriterText.Get_loadColor();
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
    }
}

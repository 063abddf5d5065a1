/*
 * Chooses the prisoner's head ornament and drops a copy of it when the head is lost. A fixed head,
 * when set, overrides everything else. Otherwise heads come from the names saved under "Heads" in
 * PlayerPrefs and loaded from Resources. headNum is the index that SetSkin and LoseSkin both use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrisonerSkinManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _fixedHead;//Boss流程头饰
    [SerializeField]
    private SpriteRenderer _headPart;

    private List<Sprite> _headImage;
    private List<GameObject> _headPrefab;

    /// <summary>
    /// 用于从Player Prefs中加载头饰的文本容器
    /// </summary>
    private List<string> _headNames;//头饰名字

    private GameObject currHead;//头饰

    [SerializeField]
    public int headNum;

    // Use this for initialization
    void Start ()
    {
        Init();
    }

    private void Init()
    {
        _headImage = new List<Sprite>();
        _headPrefab = new List<GameObject>();
	    string headNames = PlayerPrefs.GetString("Heads");
	    // Names are split on '|'. Names with no prefab under Head are skipped, so _headImage and
	    // _headPrefab stay index-aligned with each other but not with _headNames.
	    _headNames = new List<string>(headNames.Split('|'));
	    foreach (var headName in _headNames)
	    {
	        var obj = Resources.Load("Head/" + headName) as GameObject;
	        if (obj)
	        {
	            _headPrefab.Add(obj);
	            _headImage.Add(obj.GetComponent<SpriteRenderer>().sprite);
	        }
	    }
    }

    public void SetNewSkin()
    {
        if (_fixedHead)
        {
            _headPart.sprite = _fixedHead.GetComponent<SpriteRenderer>().sprite;
            return;
        }

        // Loads the head lists on demand when this is called before Start.
        if (_headImage == null)
        {
            Init();
        }

        if (_headImage.Count <= 0)
        {
            return;
        }

        // Integer Range excludes its upper bound, so headNum is always an index from 0 to Count-1.
        headNum = UnityEngine.Random.Range(0, _headImage.Count);
        _headPart.sprite = _headImage[headNum];
    }

    public void SetSkin()
    {
        _headPart.sprite = _headImage[headNum];
    }

    public void LoseSkin()
    {
        GameObject skin;
        if (_fixedHead)
        {
            skin = Instantiate(_fixedHead);
            skin.transform.parent = null;
            // The dropped copy has no parent and appears at the parent's position.
            skin.transform.position = transform.parent.position;
            return;
        }
        if (_headPrefab.Count <= 0)
        {
            return;
        }
        skin = Instantiate(_headPrefab[headNum]);
        skin.transform.parent = null;
        skin.transform.position = transform.parent.position;
    }
}

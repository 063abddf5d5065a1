/*
 * Keeps this level's head rewards and merges them into the "|"-separated "Heads" string in
 * PlayerPrefs, saving at once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 头饰奖励：本关的头饰，通关时存入 PlayerPrefs "Heads"
/// </summary>
public class HeadBonus : MonoBehaviour
{
    [Tooltip("本关奖励的头饰（Resources/Head 下的名字）")]
    [SerializeField] private List<string> _headList = new List<string>();

    public List<string> GetBonus()
    {
        return _headList;
    }

    public void AddBonus()
    {
        string heads = PlayerPrefs.GetString("Heads");
        // Splitting an empty string gives one empty entry, and the empty-string test below avoids
        // a leading "|". For example, saved "a|b" merged with [b, c] becomes "a|b|c".
        List<string> savedList = new List<string>(heads.Split('|'));
        foreach (string head in _headList)
        {
            if (!savedList.Contains(head))
            {
                heads = heads == "" ? head : heads + "|" + head;
            }
        }

        PlayerPrefs.SetString("Heads", heads);
        PlayerPrefs.Save();
    }
}

/*
 * Builds S1-1 with a RandomInformation holding photos and a PrisonerIDCard whose front and back
 * prefabs IdCard assembles from named children. CheckCard asserts a prisoner's name, charge and
 * photo and returns his front card. The first test checks that a second prisoner gets a new card,
 * that back cards hold the first two texts, and that ChangeCardType swaps which set is active each
 * call. The second test gives the card no back texts and still expects a front card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J13: every new prisoner gets an identity card with a name and a charge from PrisonerInfo's XML tables and a
// photo; the card button flips between the information cards and the unlocked guide cards.
public class IdentityCardTests
{
    [Fact]
    public void EachNewPrisonerGetsACardAndTheButtonFlipsToTheGuide()
    {
        Host.Reset();
        // Two distinct photos let CheckCard test membership by reference.
        Sprite[] photos = { Sprite.Create(null, new Rect(), Vector2.zero), Sprite.Create(null, new Rect(), Vector2.zero) };
        Transform cards = null;
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            Level.Spike(new Vector2(-2f, 0.15f));
            Host.SetField(new GameObject("RandomInformation").AddComponent<RandomInformation>(), "_photosBase", photos);
            // The card's own transform is where the spawned fronts and backs are looked for later.
            cards = IdCard().transform;
        });
        Host.LoadScene("S1-1");
        Host.Frame(30);
        Prisoner prisoner = Object.FindObjectOfType<Prisoner>();
        GameObject first = CheckCard(prisoner, photos);

        Host.SetAxis("Horizontal", -1f);                          // he dies; the next one comes out
        for (int i = 0; i < 300 && LevelManager.GetInstance().Get_deathCount() == 0; i++) Host.Frame();
        Host.SetAxis("Horizontal", 0f);
        // The 30 frames let the next prisoner come out of the start door.
        Host.Frame(30);
        // CheckCard is called on the same Prisoner component, yet the card it returns must be a
        // new object.
        GameObject second = CheckCard(prisoner, photos);
        Assert.NotSame(first, second);

        List<GameObject> backs = new List<GameObject>();
        // Back cards are picked out by their prefab clone name.
        foreach (Transform child in cards) if (child.name == "CardBack(Clone)") backs.Add(child.gameObject);
        // Three back texts are configured, but only "Jump." and "Rewind." are expected on cards at
        // this point.
        Assert.Equal(new[] { "Jump.", "Rewind." }, backs.ConvertAll(b => b.transform.Find("Text").GetComponent<Text>().text));
        PrisonerIDCardButton button = new GameObject("Button").AddComponent<PrisonerIDCardButton>();
        // The first call shows every back card and hides both fronts; the second call restores
        // them.
        button.ChangeCardType();
        Assert.True(backs.TrueForAll(b => b.activeSelf) && !first.activeSelf && !second.activeSelf);
        button.ChangeCardType();
        Assert.True(!backs.Exists(b => b.activeSelf) && first.activeSelf && second.activeSelf);
    }

    [Fact]
    public void WithNoGuideCardsInTheLevelAPrisonerStillGetsHisCard()
    {
        Host.Reset();
        Sprite[] photos = { Sprite.Create(null, new Rect(), Vector2.zero) };
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            Host.SetField(new GameObject("RandomInformation").AddComponent<RandomInformation>(), "_photosBase", photos);
            // The empty text array replaces the three texts IdCard set.
            Host.SetField(IdCard(), "_cardBackTextContent", new string[0]);
        });
        Host.LoadScene("S1-1");
        Host.Frame(30);
        CheckCard(Object.FindObjectOfType<Prisoner>(), photos);
    }

    // The prisoner's card: name and charge from the tables, a photo from the base; returns the card.
    static GameObject CheckCard(Prisoner prisoner, Sprite[] photos)
    {
        // The name's first character must be one of these four, and the rest must be "X" or "XX".
        Assert.Contains(prisoner.prisonerName[0], "王陈李张");
        Assert.Contains(prisoner.prisonerName.Substring(1), new[] { "X", "XX" });
        Assert.Equal(prisoner.prisonerName, prisoner.prisonerNameText.text);
        Assert.Contains(prisoner.prisonerChargeNameText.text, new[] { "盗窃罪", "诈骗罪", "越狱罪" });
        Assert.Contains(prisoner.prisonerPhoto.sprite, photos);
        // The front card is the parent of the name Text.
        return prisoner.prisonerNameText.transform.parent.gameObject;
    }

    static PrisonerIDCard IdCard()
    {
        GameObject front = Host.Prefab("CardFront"), back = Host.Prefab("CardBack");
        front.AddComponent<RectTransform>();
        back.AddComponent<RectTransform>();
        Child(front, "Name").AddComponent<Text>();
        Child(front, "Charge").AddComponent<Text>();
        Child(front, "Photo").AddComponent<Image>();
        Child(back, "Text").AddComponent<Text>();
        Child(back, "Image").AddComponent<Image>();
        GameObject go = new GameObject("PrisonerIDCard");
        // The card needs a TargetPosition child with a RectTransform.
        Child(go, "TargetPosition").AddComponent<RectTransform>();
        PrisonerIDCard card = go.AddComponent<PrisonerIDCard>();
        Host.SetField(card, "_cardFrontPrefab", front);
        Host.SetField(card, "_cardBackPrefab", back);
        Host.SetField(card, "_cardBackTextContent", new[] { "Jump.", "Rewind.", "Use the bodies." });
        Host.SetField(card, "_cardBackImageContent", new Sprite[0]);
        return card;
    }

    /// <summary>
    /// Child keeps the local transform with worldPositionStays false, so each part sits at its
    /// parent's origin.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}

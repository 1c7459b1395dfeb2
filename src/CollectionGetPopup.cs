/*
 * Plays the popup that celebrates collecting one piece of a four-item music collection. SetItem
 * must run first: it finds the collection set, loads the four icons, lights up pieces collected
 * earlier, then activates the object. Activation fires OnEnable, which starts StartAction.
 * StartAction waits on the popup animator, animates the new piece, closes the popup and
 * deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CollectionGetPopup : MonoBehaviour
{
    public TextMeshProUGUI txtDescription;
    public Animator[] itemAnimator;
    public Image[] items;
    public Image[] items_off;
    public Animator popupAnimator;

    MusicCollectionDataSet mcDataSet;
    string currentKey;
    public Animator collectButton;

    private void OnEnable()
    {
        StartCoroutine(StartAction());
    }

    /// <summary>
    /// Each WaitWhile polls the popup animator's base layer until it reports a state named End.
    /// </summary>
    IEnumerator StartAction()
    {
        collectButton.SetTrigger("action");
        yield return new WaitWhile(() =>
        {
            return popupAnimator.GetCurrentAnimatorStateInfo(0).IsName("End") == false;
        });

        yield return new WaitForSeconds(0.3f);

        for(int i=0;i < 4; ++i)
        {
            // Only the piece matching currentKey plays its collect animation here. SetItem skips
            // it, so it does not appear already lit.
            if(mcDataSet.missionData[i].key == currentKey)
            {
                itemAnimator[i].SetTrigger("action");
            }
        }
        yield return new WaitForSeconds(1.0f);

        popupAnimator.SetTrigger("close");
        // The two frame waits give the animator time to act on the close trigger and leave End
        // before the next wait checks for End again.
        yield return 0;
        yield return 0;
        yield return new WaitWhile(() =>
        {
            return popupAnimator.GetCurrentAnimatorStateInfo(0).IsName("End") == false;
        });
        yield return 0;

        collectButton.SetTrigger("action");

        yield return 0;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// If no set matches collectionData.collectionSet, mcDataSet keeps its earlier value, or stays
    /// null the first time.
    /// </summary>
    public void SetItem(MusicCollectionData collectionData)
    {
        foreach(var target in Data_Manager.Instance.gamedata.musicCollectionDataSet)
        {
            if (target.set == collectionData.collectionSet)
            {
                mcDataSet = target;
                break;
            }
        }
        currentKey = collectionData.key;

        // The description always comes from the first mission's language key, whichever piece was
        // collected.
        txtDescription.text = Lean.Localization.LeanLocalization.GetTranslation(mcDataSet.missionData[0].languageKey).Text;

        // Assumes exactly four missions per set and four entries in each of items, items_off and
        // itemAnimator.
        for (int i = 0; i < 4; ++i)
        {
            items[i].sprite = Resources.Load<Sprite>(mcDataSet.missionData[i].iconName);
            // The off image reuses the same sprite, so a piece looks the same in its on and off
            // states and only the animator trigger tells them apart.
            items_off[i].sprite = items[i].sprite;

            if (mcDataSet.missionData[i].key == currentKey) continue;

            if (PlayerData.instance.CheckCollectionStatus(mcDataSet.set, mcDataSet.missionData[i].key)) 
            {
                itemAnimator[i].SetTrigger("on");
            }
        }

        gameObject.SetActive(true);
    }
}

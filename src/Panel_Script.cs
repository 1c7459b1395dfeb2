using System.Collections;
using UnityEngine;
using TMPro;

/// <summary>
/// The view of one board block: the animal of its number (or the stone, wood or bush cover), its
/// attribute overlays, the beat and face animations and the slide, merge and create tweens.
/// Scene (prefab of the CHARACTER and CLEAR_MISSION pools): rootAnimator = Animator on the root
/// (triggers idle, shake, create; rests in "End"); beatAnimator = Animator of the dancing body
/// (one trigger per SOUND_SET name, "stop"); SpriteRenderer children body, face, eye, mouth,
/// number, block, attr1, attr2, attr3; blockSprites = Sprite[8] by BlockType, attr1Sprites =
/// Sprite[5] by CellType1, attr2Sprites = Sprite[2] by CellType2, attr3Sprites = Sprite[5] by
/// CellType3 (index 0 unused); attrValueText = TextMeshPro child (time bomb count); notMoveSFX =
/// AudioSource with the block's blocked sound.
/// </summary>
public class Panel_Script : MonoBehaviour
{
    public Animator rootAnimator;
    public Animator beatAnimator;

    public SpriteRenderer body;
    public SpriteRenderer face;
    public SpriteRenderer eye;
    public SpriteRenderer mouth;
    public SpriteRenderer number;
    public SpriteRenderer block;
    public SpriteRenderer attr1;
    public SpriteRenderer attr2;
    public SpriteRenderer attr3;

    public Sprite[] blockSprites;
    public Sprite[] attr1Sprites;
    public Sprite[] attr2Sprites;
    public Sprite[] attr3Sprites;

    public TextMeshPro attrValueText;
    public AudioSource notMoveSFX;

    [System.NonSerialized] public Transform thisTransform;

    public int m_BlockNum;
    public BlockType cellType;
    public CellType1 attrType1;
    public CellType2 attrType2;
    public CellType3 attrType3;
    public int attrValue1;

    public float yOffset;
    public Vector2 Pos;

    public System.Action OnMergeComplete;

    const int sortStep = 10;

    SpriteRenderer[] renderers;
    int[] baseOrders;
    Sprite openEye;
    bool isListed;

    /// <summary>
    /// The board's cell scale: 1 on a 4-wide board, smaller on larger boards.
    /// </summary>
    public float defaultScale
    {
        get { return Data_Manager.Instance.m_BGPanel_Manager.cellScale; }
    }

    /// <summary>
    /// True while the beat animation started by StartAnimation plays.
    /// </summary>
    public bool isBeatAnimation
    {
        get { return !beatAnimator.GetCurrentAnimatorStateInfo(0).IsName("End"); }
    }

    void Awake()
    {
        thisTransform = transform;
        renderers = new[] { body, face, eye, mouth, number, block, attr1, attr2, attr3 };
        baseOrders = new int[renderers.Length];
        for (int i = 0; i < renderers.Length; i++)
        {
            baseOrders[i] = renderers[i].sortingOrder;
        }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetPos(int x, int y)
    {
        Pos = new Vector2(x, y);
    }

    /// <summary>
    /// Shows the sprites of m_BlockNum, cellType and the attributes. Each animal drawn counts in
    /// Data_Manager.Cell_Count, which Game_Manager clears before a redraw and BeatSoundRemove
    /// lowers when a block leaves.
    /// </summary>
    public void UpgradeBlock()
    {
        Sprite_Manager sprites = Sprite_Manager.Instance;
        bool isAnimal = cellType == BlockType.Normal;

        body.gameObject.SetActive(isAnimal);
        face.gameObject.SetActive(isAnimal);
        eye.gameObject.SetActive(isAnimal);
        mouth.gameObject.SetActive(isAnimal);
        number.gameObject.SetActive(isAnimal);
        if (isAnimal)
        {
            body.sprite = sprites.Get_Body(m_BlockNum);
            face.sprite = sprites.Get_Face(m_BlockNum);
            mouth.sprite = sprites.Get_Mouth_Normal(m_BlockNum);
            number.sprite = sprites.Get_Number(m_BlockNum);
            openEye = sprites.Get_Eye_Normal(m_BlockNum);
            eye.sprite = openEye;

            int[] cellCount = Data_Manager.Instance.Cell_Count;
            for (int i = 0; i < cellCount.Length; i++)
            {
                if (2 << i == m_BlockNum)
                    cellCount[i]++;
            }
        }

        SetOverlay(block, blockSprites, isAnimal ? 0 : (int)cellType);
        SetOverlay(attr1, attr1Sprites, (int)attrType1);
        SetOverlay(attr2, attr2Sprites, (int)attrType2);
        SetOverlay(attr3, attr3Sprites, (int)attrType3);

        attrValueText.gameObject.SetActive(attrType1 == CellType1.TimeBomb);
        attrValueText.text = attrValue1.ToString();
    }

    void SetOverlay(SpriteRenderer overlay, Sprite[] sprites, int index)
    {
        overlay.gameObject.SetActive(index > 0);
        if (index > 0)
            overlay.sprite = sprites[index];
    }

    /// <summary>
    /// A block placed on the board: it joins BlockCreate_Manager's list once, and its drawing order
    /// is reset.
    /// </summary>
    public void OnSpawn()
    {
        if (!isListed)
        {
            isListed = true;
            Data_Manager.Instance.m_BlockCreate_Manager.m_Panel_List.Add(this);
        }
        SetSortingOffset(0);
    }

    public void SetSpriteOrderBack()
    {
        SetSortingOffset(-sortStep);
    }

    public void SetSpriteOrderFront()
    {
        SetSortingOffset(sortStep);
    }

    void SetSortingOffset(int offset)
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].sortingOrder = baseOrders[i] + offset;
        }
    }

    /// <summary>
    /// Starts this block's dance of the beat set for one loop.
    /// </summary>
    public void StartAnimation(SOUND_SET set)
    {
        beatAnimator.SetTrigger(set.ToString());
    }

    public void StopAnimation()
    {
        beatAnimator.SetTrigger("stop");
    }

    /// <summary>
    /// Called every half second while the block does not dance: now and then it blinks.
    /// </summary>
    public void IdleFaceAnim()
    {
        if (cellType == BlockType.Normal && Random.Range(0, 4) == 0)
            StartCoroutine(Blink());
    }

    IEnumerator Blink()
    {
        eye.sprite = Sprite_Manager.Instance.Get_Eye_Close(m_BlockNum);
        yield return new WaitForSeconds(0.15f);
        eye.sprite = openEye;
    }

    public void SetEmotionSmile()
    {
        openEye = Sprite_Manager.Instance.Get_Eye_Smile(m_BlockNum);
        eye.sprite = openEye;
        mouth.sprite = Sprite_Manager.Instance.Get_Mouth_Smile(m_BlockNum);
    }

    public void ProceeMergeComplete()
    {
        if (OnMergeComplete != null)
            OnMergeComplete();
    }

    /// <summary>
    /// The merged block grows in while its two sources slide onto it; a new highest number gets
    /// the highlight effect.
    /// </summary>
    public void Merge(int highNumber, float speed)
    {
        Transform effectRoot = BlockCreate_Manager.m_EffectRoot;
        Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.MERGE, thisTransform.position, Quaternion.identity, effectRoot);
        if (m_BlockNum >= highNumber)
            Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.HIGHNUMBG, thisTransform.position, Quaternion.identity, effectRoot);

        thisTransform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one * defaultScale, speed).setOnComplete(ProceeMergeComplete);
    }

    /// <summary>
    /// A new block grows in while the other blocks slide; OnMergeComplete then plays its create
    /// animation.
    /// </summary>
    public void Create(float speed)
    {
        thisTransform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one * defaultScale, speed).setOnComplete(ProceeMergeComplete);
    }

    public void PlayNotMoveSFX()
    {
        if (Data_Manager.Instance.isSFXOn)
            notMoveSFX.Play();
    }
}

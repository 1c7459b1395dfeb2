/*
 * Keeps the on-screen board of a sliding, merging number puzzle in step with a Simulator that
 * holds the grid rules. Init fills a pool with 64 panels, sets up the simulator for stage or
 * classic mode and draws the first board. MovePanel and the item methods change the simulator,
 * then the SimulatorDraw coroutine calls DrawPanel. DrawPanel finishes pending slides and merge
 * callbacks, returns every panel to the pool and builds one panel per grid cell through AddTile
 * and AddTileProcess, which queue slides that Update advances. Mission effects fly copies of
 * blocks to the top bar, and a shared counter picks the last flight to finish as the one that may
 * call GameClear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Game_Manager : MonoBehaviour
{
    /// <summary>
    /// GameClear sets this and returns early when it is already set, so the result screen is opened
    /// at most once per game.
    /// </summary>
    public bool	alreadyClear;
    
    /// <summary>
    /// Created fresh by Init with isReal set; every board query and item call in this class goes
    /// through it, so Init must run first.
    /// </summary>
    public Simulator currentSimulator;
    /// <summary>
    /// pooledCount counts the panels waiting in unusePanelList. GetObject
    /// decrements it and UnUseObject increments it, so it must stay equal to unusePanelList.Count.
    /// </summary>
    private int unusedCount = 0;
    private int pooledCount = 0;
    /// <summary>
    /// Panels now on screen. GetObject appends to it and UnUseObject removes from it, so a panel is
    /// in this list or in the pool, not both.
    /// </summary>
    public List< Panel_Script> panelList = new List<Panel_Script>(64);
    /// <summary>
    /// The pool. GetObject takes from the end, so RemoveAt never shifts the other entries.
    /// </summary>
    private List<Panel_Script> unusePanelList = new List<Panel_Script>(64);
    /// <summary>
    /// Slide queue filled by AddTileProcess and driven by Update; panelMoveCount mirrors its length
    /// and every loop uses it as the bound.
    /// </summary>
    public List<PanelMove> panelMove;
    public int panelMoveCount;
    /// <summary>
    /// Seconds since the queued slides began. Init sets 2.0, but DrawPanel resets it to 0 before
    /// any slide is queued.
    /// </summary>
    public float panelMoveTime;

    /// <summary>
    /// Handle of the SimulatorDraw coroutine started by MovePanel.
    /// </summary>
    MEC.CoroutineHandle drawpanelCo;

    /// <summary>
    /// When set, DrawPanel runs its completion callbacks before the board is rebuilt.
    /// </summary>
    LTDescr actionTween;

    /// <summary>
    /// Scratch vector reused by EaseInBack; Vector2 is a struct, so callers get a copy and later
    /// calls do not change it.
    /// </summary>
    Vector2 tempVec2 = new Vector2();

    bool isOnMergeComplete;

    bool isMergeComplete;
	
    public void Init()
    {
        MEC.Timing timer = MEC.Timing.Instance;
        // Clears queued actions left over from an earlier game before the new board queues any.
        ActionSet.Reset();
        panelMove = new List<PanelMove>(64);
        panelMoveCount = 0;
        panelMoveTime = 2.0f;
        // Each spawned panel goes straight through UnUseObject, which hides it, parks it at
        // (100,100) with zero scale and raises pooledCount, so the pool starts with 64 panels. Its
        // Remove on panelList finds nothing here.
        for (int i = 0; i < 64; i++)
        {
            GameObject ob = ObjectPooler.Get(OBJECTPOOL.CHARACTER)
                .Spawn(Vector2.one * 100, Quaternion.identity, BlockCreate_Manager.m_Root);
            UnUseObject(ob.GetComponent<Panel_Script>());
        }

        currentSimulator = new Simulator();
        currentSimulator.isReal = true;

        // Stage mode sets up stage stageNum + 1; classic mode restores the saved GameSceneData
        // when continuing, otherwise starts a new board.
        if (MainSceneScript.mode == GameMode.Stage)
        {
            currentSimulator.Setup(MainSceneScript.stageNum + 1);
        }
        else
        {
            if (Data_Manager.Instance.isContinueGame)
            {             
                currentSimulator.SetupClassic(Data_Manager.Instance.GameSceneData);
            }
            else
            {
                 currentSimulator.SetupClassic();
            }

        }
        DrawPanel();
    }

    void Update()
    {
        // Drives every queued slide with one shared clock. Progress is panelMoveTime /
        // slideDuration, and once it passes 1 every move still pending is snapped to its end and
        // the queue is emptied.
        if (panelMoveCount > 0)
        {
            if (panelMoveTime / slideDuration > 1)
            {
                for (int i = 0; i < panelMoveCount; i++)
                {
                    if (!panelMove[i].isComplete)
                        panelMove[i].Complete();
                }
                panelMove.Clear();
                panelMoveCount = 0;
                panelMoveTime = 0;
            }
            else
            {
                for (int i = 0; i < panelMoveCount; i++)
                {
                    if (!panelMove[i].isComplete)
                        panelMove[i].Run(panelMoveTime / slideDuration);
                }
                // Time is added after Run, so the first frame runs every slide at progress 0.
                // Example: with slideDuration 0.4 at 60 frames per second, after 25 frames
                // panelMoveTime is about 0.417, the ratio passes 1 and all slides snap to their
                // ends.
                panelMoveTime += Time.deltaTime;
            }
        }



    }

    /// <summary>
    /// Hands out a shown panel: the last pooled one, or a newly spawned one when the pool is empty.
    /// Either way it is added to panelList and activated.
    /// </summary>
    public Panel_Script GetObject()
    {
        --pooledCount;

        // The pool was empty, so the decrement went to -1; resetting to 0 keeps the count equal to
        // the empty list.
        if (pooledCount < 0)
        {
            pooledCount = 0;
            GameObject ob = ObjectPooler.Get(OBJECTPOOL.CHARACTER)
                .Spawn(Vector2.one * 100, Quaternion.identity, BlockCreate_Manager.m_Root);

            Panel_Script script = ob.GetComponent<Panel_Script>();

            panelList.Add(script);
            script.SetActive(true);

            return script;
        }
        else
        {
            // After the decrement pooledCount is the last index. Example: 64 pooled, so index 63
            // is taken and removed, leaving 63.
            Panel_Script panel = unusePanelList[pooledCount];

            panelList.Add(panel);
            unusePanelList.RemoveAt(pooledCount);
            panel.SetActive(true);

            return panel;
        }
    }

    /// <summary>
    /// idx, when given, must be the panel's index in panelList so the list search can be skipped,
    /// as RemoveCellBomb does; the default -1 removes by reference. A panel must not come here
    /// twice without a GetObject between, or it would sit in the pool twice.
    /// </summary>
    public void UnUseObject(Panel_Script panel, int idx = -1)
    {
        // Resets the animator to idle so a reused panel does not start in its last state.
        panel.rootAnimator.SetTrigger("idle");
        panel.SetActive(false);
        ++pooledCount;

        // Same off-screen spot used when spawning; zero scale keeps it invisible even if shown
        // before AddTile places it.
        panel.thisTransform.position = Vector2.one * 100;
        panel.thisTransform.localScale = Vector3.zero;

        if (idx > -1)
            panelList.RemoveAt(idx);
        else
            panelList.Remove(panel);

        unusePanelList.Add(panel);
    }
    
    public void MovePanel(DRAG_DIRECTION direction)
    {
        // Swipes do nothing once the simulator reports game over or mission clear.
        if (currentSimulator.over || currentSimulator.missionClear)
            return;

        // The simulator applies the move; its moveCountDown afterwards tells whether anything
        // moved.
        currentSimulator.MovePanelTest(direction, false);

        if (MainSceneScript.mode == GameMode.Stage)
        {
            var data = Data_Manager.Instance;

            // With 5 or fewer moves left the move box switches to its warn animation, guarded by
            // its current state so the trigger is not resent; exactly 5 also plays the five-move
            // warning. Example: moveLimit 20 and moveCount 15 leave 5, so both play. Above 5 the
            // box goes back to normal.
            if (GetLeftMove() <= 5)
            {
                if (!data.m_TopInfo_Stage.stageMissionInfo.moveBoxAnimator.GetCurrentAnimatorStateInfo(0).IsName("warn"))
                {
                    data.m_TopInfo_Stage.stageMissionInfo.moveBoxAnimator.SetTrigger("warn");

                    if (GetLeftMove() == 5)
                    {
                        data.m_WarningMove5.SetTrigger("action");
                    }
                }
            }
            else if(!data.m_TopInfo_Stage.stageMissionInfo.moveBoxAnimator.GetCurrentAnimatorStateInfo(0).IsName("normal"))
            {
                data.m_TopInfo_Stage.stageMissionInfo.moveBoxAnimator.SetTrigger("normal");
            }
        }

        // moveCountDown and over are read now and passed in, so the draw a frame later uses the
        // state right after this move.
        drawpanelCo = MEC.Timing.RunCoroutine(SimulatorDraw(currentSimulator.moveCountDown, currentSimulator.over));
    }



    /// <summary>
    /// Yields once before acting, then reports game over and either redraws the board or shakes
    /// panels when nothing moved.
    /// </summary>
    IEnumerator<float> SimulatorDraw(bool isMove, bool isOver)
    {
        yield return 0f;

        // Game over is reported before drawing, so when the last move did move, its board is still
        // drawn.
        if (isOver)
        {
            Data_Manager.Instance.GameOver();
        }

        if (isMove)
        {
            DrawPanel();
			if(MainSceneScript.mode == GameMode.Stage)
			{
				// Stage mode shows remaining moves as moveLimit minus moveCount.
				Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.UpdateMove(currentSimulator.moveLimit - currentSimulator.moveCount);
			}
            

        }
        else
        {
            DrawCannotMove();
        }

    }
    /// <summary>
    /// Only panels whose animator is in the Base Layer.End state get the shake trigger; panels
    /// whose m_BlockNum equals the simulator's highNumber also play the no-move sound.
    /// </summary>
    void DrawCannotMove()
    {
        int stateHash = Animator.StringToHash("Base Layer.End");

        foreach (var panel in panelList)
        {
            if (panel.rootAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == stateHash)
                panel.rootAnimator.SetTrigger("shake");

            if(currentSimulator.highNumber == panel.m_BlockNum)
                panel.PlayNotMoveSFX();
        }
    }

	/// <summary>
	/// Rebuilds the whole board from the grid. Everything still running from the previous draw is
	/// forced to finish first, so no callback touches a panel after it returns to the pool.
	/// </summary>
	void DrawPanel()
	{
		// Slides are snapped to their ends so panels from the previous draw are at their final
		// spots.
		for (int i = 0; i < panelMoveCount; i++)
		{
			if (!panelMove[i].isComplete)
				panelMove[i].Complete();
		}
		panelMove.Clear();
		panelMoveCount = 0;
		panelMoveTime = 0;

        if (actionTween != null)
            actionTween.callOnCompletes();

        // Pending merge listeners run once and are removed so they cannot fire again on the new
        // board.
        ActionSet.OnMergeComplete.Invoke();
        ActionSet.OnMergeComplete.RemoveAllListeners();

        // LeanTween.cancel with true also runs each tween's completion, so delayed merge or
        // destroy steps still happen.
        for (int i = panelList.Count - 1; i > -1; --i)
            LeanTween.cancel(panelList[i].gameObject, true);

        int count = panelList.Count;

        // Callbacks are copied first because each may call UnUseObject, which removes its panel
        // from panelList and would shift the indices of a loop over that list.
        List<System.Action> mergeCallbacks = new List<System.Action>(count);
        for (int i = count - 1; i > -1; --i)
        {
            if (panelList[i].OnMergeComplete != null)
            {
                mergeCallbacks.Add(panelList[i].OnMergeComplete);    
            }
        }
        count = mergeCallbacks.Count;
        for (int i = 0; i < count; ++i)
        {
            if (mergeCallbacks[i] != null)
            {
                mergeCallbacks[i]();
                mergeCallbacks[i] = null;
            }
        }

        // Every panel still shown goes back to the pool. Walking backwards keeps the indices ahead
        // of the loop valid while UnUseObject removes entries.
        count = panelList.Count;
		for (int i = count - 1; i > -1; --i)
			UnUseObject(panelList[i]);
		
        // Cell_Count is zeroed before the tiles are added; the classic-mode collection check in
        // the delayed call below reads it.
        for (int i = 0; i < Data_Manager.Instance.Cell_Count.Length; i++)
        {
            Data_Manager.Instance.Cell_Count[i] = 0;
        }

        panelMoveTime = 0;

		// The grid is a flat array of mapSizeX * mapSizeY cells; null entries are empty slots and
		// get no panel.
		for (var i = 0; i < currentSimulator.mapSizeX * currentSimulator.mapSizeY; i++)
		{

			var cell = currentSimulator.grid[i];
			if (cell == null)
			{
				continue;
			}

			AddTile(cell);
		}
		// Direct actions run at once, while the rest wait in the delayed call until the slide
		// window ends.
		ActionSet.RunDirectAction();
		// isBlokingAction stays true for slideDuration seconds, the same window the queued slides
		// and merges use.
		Data_Manager.Instance.isBlokingAction = true;
		LeanTween.delayedCall(gameObject, slideDuration, () =>
		{
			Data_Manager.Instance.isBlokingAction = false;
			ActionSet.RunAllAction();


            if (MainSceneScript.mode == GameMode.Classic)
            {

                // Classic mode passes the sound set number plus one and the cell counts; a
                // non-null result is a completed collection, which opens its popup.
                MusicCollectionData completedCollection = PlayerData.instance.CollectionDataUpdate((int)Data_Manager.Instance.m_Current_Sound_Set + 1, Data_Manager.Instance.Cell_Count);
                if (completedCollection != null)
                {
                    Data_Manager.Instance.m_CollectionGetPopup.SetItem(completedCollection);
                }
            }
		});

	}

	/// <summary>
	/// Places a panel for one grid cell. A cell that moved starts at its previous slot and then
	/// slides to its current slot.
	/// </summary>
	void AddTile(Simulator.SimCell cell)
	{
        var x = cell.position.x;
        var y = cell.position.y;
        // By default the panel starts at its current slot's background position.
        var startPos = Data_Manager.Instance.m_BGPanel_Manager.m_BG_List[x, y].transform.position;

        // A previousPosition.x above -1 marks a cell that moved, so the panel starts at its old
        // slot instead.
        if (cell.previousPosition.x > -1)
        {
            startPos = Data_Manager.Instance.m_BGPanel_Manager.m_BG_List[cell.previousPosition.x, cell.previousPosition.y].transform.position;
        }

        // Panels sit slightly above their slot by 0.15 * Clamp01(4 / mapSizeY). Example: 4 or
        // fewer rows give 0.15; 5 rows give 0.12; 8 rows give 0.075.
        startPos = new Vector3(startPos.x, startPos.y + 0.15f * Mathf.Clamp01(4.0f / currentSimulator.mapSizeY), startPos.z);

        Panel_Script script = GetObject();

        // The world position is turned into the panel root's local space because the panel is
        // parented there.
        script.thisTransform.localPosition = BlockCreate_Manager.m_Root.InverseTransformPoint(startPos);
        script.thisTransform.localScale = Vector3.one * script.defaultScale;
        script.SetPos(x, y);
        // The panel's number is half the cell's uid; for example uid 8 gives m_BlockNum 4.
        script.m_BlockNum = cell.uid / 2;
        script.cellType = cell.blockType;

        script.attrType1 = cell.attrType1;
        script.attrType2 = cell.attrType2;
        script.attrType3 = cell.attrType3;

        script.attrValue1 = cell.attrValue1;
        script.UpgradeBlock();

        // Same offset as the start position, stored on the panel itself.
        script.yOffset = 0.15f * Mathf.Clamp01(4.0f / currentSimulator.mapSizeY);
        script.OnSpawn();
        script.StartAnimation(Data_Manager.Instance.m_Current_Sound_Set);

        // Decides the slide, merge, create or destroy behaviour for this panel.
        AddTileProcess(cell, script);
	}

	/// <summary>
	/// Length of one slide window: moveTime / 4 * mapSizeX. Example: moveTime 0.4 with 4 columns
	/// gives 0.4 seconds, and 5 columns give 0.5, so wider boards slide longer.
	/// </summary>
	float slideDuration
	{
		get
		{
			return Data_Manager.Instance.m_BlockCreate_Manager.moveTime / 4f * currentSimulator.mapSizeX;
		}
	}

    /// <summary>
    /// Three cases: a cell that moved slides from its old slot, a merge result plays Merge, and any
    /// other cell is either scheduled for removal or plays its create animation.
    /// </summary>
    void AddTileProcess(Simulator.SimCell cell, Panel_Script script)
    {
        if (cell.previousPosition.x > -1)
        {

            // The slide target is the current slot with the same height offset as in AddTile.
            Vector3 pos = Data_Manager.Instance.m_BGPanel_Manager.m_BG_List[cell.position.x, cell.position.y].transform.position;
            pos = new Vector3(pos.x, pos.y + 0.15f * Mathf.Clamp01(4.0f / currentSimulator.mapSizeY), pos.z);
            // A moved cell flagged willbedestroy is a merge source: its callback pools the panel
            // and removes its beat sound. The target source is drawn behind, the other in front.
            if (cell.willbedestroy)
            {
                script.OnMergeComplete = () =>
                {
                    script.OnMergeComplete = null;

                    UnUseObject(script);
                    Data_Manager.Instance.BeatSoundRemove(script.m_BlockNum);
                };
                if(cell.isTarget)
                    script.SetSpriteOrderBack();
                else
                    script.SetSpriteOrderFront();
            }

            // A slide is queued when the panel is not already at its target or is being destroyed,
            // so a destroyed panel is queued even without moving.
            if (pos != script.thisTransform.position || cell.willbedestroy)
            {
                panelMove.Add(new PanelMove
                {
                    from = script.thisTransform.position,
                    to = pos,
                    isComplete = false,
                    panel = script
                });

                panelMoveCount++;
            }
        }
        else if (cell.mergedFrom != null)
        {
            // Both sources are flagged for removal and moved onto this cell, then drawn through
            // AddTile, so they get their own panels and slide into this slot while the result
            // panel plays its merge.
            if (cell.mergedFrom.Length > 0)
            {
                cell.mergedFrom[0].willbedestroy = true;
                cell.mergedFrom[1].willbedestroy = true;

                cell.mergedFrom[0].position = new Simulator.IntVector(cell.position.x, cell.position.y);
                cell.mergedFrom[1].position = new Simulator.IntVector(cell.position.x, cell.position.y);
                cell.mergedFrom[0].isTarget = false;
                cell.mergedFrom[1].isTarget = true;
                AddTile(cell.mergedFrom[0]);
                AddTile(cell.mergedFrom[1]);
            }

            // A merge result that is itself flagged for removal pools itself once its merge
            // callback runs; otherwise the callback only flushes ActionSet listeners and clears
            // itself.
            if (cell.willbedestroy)
            {
                script.OnMergeComplete = () =>
                {
                    ActionSet.OnMergeComplete.Invoke();
                    ActionSet.OnMergeComplete.RemoveAllListeners();
                    script.OnMergeComplete = null;
                    UnUseObject(script);
                    Data_Manager.Instance.BeatSoundRemove(script.m_BlockNum);
                };
            }
            else
            {
                script.OnMergeComplete = () =>
                {
                    ActionSet.OnMergeComplete.Invoke();
                    ActionSet.OnMergeComplete.RemoveAllListeners();
                    script.OnMergeComplete = null;
                };
            }
               
            // Merge gets slideDuration so the merge animation fits the slide window.
            script.Merge(currentSimulator.highNumber, slideDuration);
        }
        else
        {
            // A cell that neither moved nor merged but is flagged for removal schedules
            // ProceeMergeComplete after slideDuration; the callback set just before pools the
            // panel and removes its beat sound.
            if (cell.willbedestroy)
            {
                script.OnMergeComplete = () =>
                {
                    script.OnMergeComplete = null;

                    UnUseObject(script);
                    Data_Manager.Instance.BeatSoundRemove(script.m_BlockNum);
                };
                LeanTween.delayedCall(script.gameObject, slideDuration, () =>
                    {
                        script.ProceeMergeComplete();
                    });
            }
            else
            {
                // A removeTile attached to the cell is drawn as its own panel through AddTile.
                if (cell.removeTile != null)
                {
                    AddTile(cell.removeTile);
                }

                script.OnMergeComplete = () => {
                    
                    script.OnMergeComplete = null;

                    script.rootAnimator.SetTrigger("create");
                };
                // The create animation runs over slideDuration; its callback triggers the create
                // animator state and clears itself.
                script.Create(slideDuration);

            }
        }
    }


    /// <summary>
    /// Sets isMergeComplete; nothing in this class reads it.
    /// </summary>
    public void MergeComplete()
    {
        isMergeComplete = true;
    }

    /// <summary>
    /// Eases from a point toward a target over time seconds: x follows t^4 and y a back-ease cubic
    /// whose overshoot s shrinks as the rise grows. Example: a rise of 7 gives o 0.75 and s about
    /// 0.574; a rise of 28 or more gives s 0, a plain t^3. Callers pass the current position as
    /// from each frame, so the curve restarts from wherever the object is.
    /// </summary>
    public Vector2 EaseInBack(Vector2 from, Vector2 to, float progressTime, float time)
    {
        float o = 1 - Mathf.Clamp01((to.y - from.y) / 28.0f);

        float s = 0.765711f * o;

        // t is clamped to 0..1, so a progressTime past time lands exactly on the target.
        float t = Mathf.Clamp01(progressTime / time);

        to.x -= from.x;
        tempVec2.x = to.x * t * t * t * t + from.x;


        to.y -= from.y;
        tempVec2.y = to.y * t * t * ((s + 1.0f) * t - s) + from.y;

        return tempVec2;
    }

    /// <summary>
    /// Flights still in the air, shared by both clear effects: raised before each coroutine starts,
    /// lowered at its end.
    /// </summary>
    private int missionClearEffect;

    public void MissionClearEffect(int x, int y, int blockNumber)
    {
        // The counter rises before the coroutine starts, so a flight started in the same frame
        // already counts the others.
        missionClearEffect++;
        MEC.Timing.RunCoroutine(MissionClearEffectCo(x, y, blockNumber));
    }
    public IEnumerator<float> MissionClearEffectCo(int x, int y, int blockNumber)
    {
        Vector3 pos = Data_Manager.Instance.m_BGPanel_Manager.m_BG_List[x, y].transform.position;
        // The height offset here is 0.15 * 4 / mapSizeY without clamping, so a 3-row board gives
        // 0.2 instead of 0.15.
        pos = new Vector3(pos.x, pos.y + 0.15f * (4.0f/currentSimulator.mapSizeY), pos.z);
        var effectRoot = BlockCreate_Manager.m_EffectRoot;
        Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.BONUSBG, pos, Quaternion.identity, effectRoot);
        Data_Manager.Instance.Play_SFX(SFX.MISSION_FLY);

        GameObject go = ObjectPooler.Get(OBJECTPOOL.CLEAR_MISSION).Spawn(Vector2.zero, Quaternion.identity, effectRoot);
        Transform goTransform = go.GetComponent<Transform>();
        Panel_Script character = go.GetComponent<Panel_Script>();
        character.cellType = BlockType.Normal;
        character.m_BlockNum = blockNumber / 2;
        character.UpgradeBlock();
        Data_Manager.Instance.BeatSoundRemove(character.m_BlockNum);
        goTransform.position = pos;

        

        // The mission slot's UI position goes through viewport coordinates from the UI camera into
        // the game camera's world, so the flight ends where the icon is shown.
        Vector3 DesPositionUI = Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.GetMissionPosition(blockNumber);
        Vector3 DesPosition = MainSceneScript.Instance.camUI.WorldToViewportPoint(DesPositionUI);
        DesPosition = MainSceneScript.Instance.camGame.ViewportToWorldPoint(DesPosition);

        goTransform.localScale = Vector3.one * 0.9f;

        yield return MEC.Timing.WaitForOneFrame;

        float time = 0.0f;
        // Each extra flight in the air adds 0.2 seconds. Example: with three flights in the air
        // the duration is 1.4 seconds.
        float flightDuration = (1f + ((missionClearEffect - 1) * 0.2f));

        // Flies until the object is within 0.05 below the target height; a target at or below the
        // start skips the loop and finishes at once.
        while (goTransform.position.y <= DesPosition.y - 0.05f)
        {
            goTransform.position = EaseInBack(goTransform.position, DesPosition, time, flightDuration);
            goTransform.localScale = Vector3.Lerp(goTransform.localScale, Vector3.one * 0.5f, time / flightDuration);
            yield return MEC.Timing.WaitForOneFrame;
            time += Time.deltaTime;
        }
        Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.MISSIONBG, DesPositionUI, Quaternion.identity, effectRoot);

        Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.ActionMissionAnimation(blockNumber);

        ObjectPooler.Get(OBJECTPOOL.CLEAR_MISSION).Despawn(go);
        Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.UpdateMission(blockNumber);
        // Only the flight that finds the counter at 1, the last one still in the air, updates the
        // remaining count and may call GameClear.
        if (currentSimulator.missionClear && missionClearEffect == 1)
        {
            int leftMissionCount = currentSimulator.GetLeftMissionCount(blockNumber);
            Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.UpdateMission(blockNumber, leftMissionCount);
            Debug.Log("GameClear!!!!!!!!!");
            GameClear();
        }
        else if (missionClearEffect == 1)
        {
            int leftMissionCount = currentSimulator.GetLeftMissionCount(blockNumber);
            Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.UpdateMission(blockNumber, leftMissionCount);
        }
        missionClearEffect--;
    }
    /// <summary>
    /// Same counting as MissionClearEffect, for effects that fly a pooled object of the given type
    /// instead of a numbered block.
    /// </summary>
    public void BasicClearEffect(int x, int y, OBJECTPOOL effectObjType)
    {
        missionClearEffect++;
        MEC.Timing.RunCoroutine(BasicClearEffectCo(x, y, effectObjType));
    }
    public IEnumerator<float> BasicClearEffectCo(int x, int y, OBJECTPOOL effectObjType)
    {
        Vector3 pos = Data_Manager.Instance.m_BGPanel_Manager.m_BG_List[x, y].transform.position;

        Vector3 fromScale = new Vector3(1, 1, 1);
        Vector3 toScale = new Vector3(0.5f, 0.5f, 0.5f);
        // Fruit effects start from the slot's fruit position and keep scale 1 instead of shrinking
        // to 0.5.
        if (effectObjType == OBJECTPOOL.FRUIT_MISSION)
        {
            pos = Data_Manager.Instance.m_BGPanel_Manager.m_BG_List[x, y].fruitPos.position;
            toScale = fromScale;

        }
        Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.BONUSBG, pos, Quaternion.identity, BlockCreate_Manager.m_EffectRoot);
        Data_Manager.Instance.Play_SFX(SFX.MISSION_FLY);
        GameObject go = ObjectPooler.Get(effectObjType).Spawn(Vector2.zero, Quaternion.identity, BlockCreate_Manager.m_EffectRoot);
        Transform goTransform = go.GetComponent<Transform>();
        goTransform.position = pos;

       

        Vector3 DesPositionUI = Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.GetMissionIndexPosition(0);
        Vector3 DesPosition = MainSceneScript.Instance.camUI.WorldToViewportPoint(DesPositionUI);
        DesPosition = MainSceneScript.Instance.camGame.ViewportToWorldPoint(DesPosition);

        goTransform.localScale = fromScale;

        float time = 0.0f;
      while (goTransform.position.y <= DesPosition.y - 0.05f)
        {
            // Duration is fixed at 1 second, and the scale lerp uses raw time for the same reason.
            goTransform.position = EaseInBack(goTransform.position, DesPosition, time, 1f);
            goTransform.localScale = Vector3.Lerp(goTransform.localScale, toScale, time);
          
            yield return MEC.Timing.WaitForOneFrame;
            time += Time.deltaTime;
        }
         Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.MISSIONBG, DesPositionUI, Quaternion.identity, BlockCreate_Manager.m_EffectRoot);

        Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.ActionMissionAnimation(0);
        ObjectPooler.Get(effectObjType).Despawn(go);
        Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.UpdateMissionSingle();
        // The isGameOver check keeps a flight that lands after game over or after an earlier clear
        // from calling GameClear.
        if (currentSimulator.missionClear && missionClearEffect == 1 && !Data_Manager.Instance.isGameOver)
        {
            int leftMissionCount = currentSimulator.GetLeftMissionCount(0);
            Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.UpdateMissionSingle(leftMissionCount);
            GameClear();
        }
        else if (missionClearEffect == 1)
        {
            int leftMissionCount = currentSimulator.GetLeftMissionCount(0);
            Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.UpdateMissionSingle(leftMissionCount);
        }
        missionClearEffect--;
    }


    public bool IsStageCellFull()
    {
        // True when the simulator reports that no tile move is possible.
        return !currentSimulator.tileMoveAvailable();
    }

    public bool IsMoveOver()
    {
        // Remaining moves are moveLimit minus moveCount; zero or fewer ends the game.
        int leftMove = currentSimulator.moveLimit - currentSimulator.moveCount;
        return leftMove < 1;
    }

    public bool IsTimeBombOver()
    {
        return currentSimulator.timeBombOver;
    }

    public void ContinueAddMove(int moveCount)
    {
        // More moves are granted by lowering moveCount. Example: limit 30 with 30 used plus 5
        // gives moveCount 25, so 5 moves remain.
        currentSimulator.moveCount -= moveCount;
        currentSimulator.over = false;
    }

    public void ContinueAddTimeBomb(int bombCount)
    {
        var grid = currentSimulator.grid;
        // Every time bomb on the board gets bombCount more, and both over flags are cleared so
        // play can go on.
        for (var i = 0; i < grid.Length; i++)
        {
            var cell = grid[i];
            if (cell != null)
            {
                if (cell.attrType1 == CellType1.TimeBomb)
                {
                    cell.attrValue1 += bombCount;
                }
            }
        }
        currentSimulator.over = false;
        currentSimulator.timeBombOver = false;
    }

    public void ContinueRemoveCell(int delNum)
    {
        // over is cleared before the removal, then direct actions run at once.
        currentSimulator.over = false;
        currentSimulator.RemoveCellContinue(delNum);
        ActionSet.RunDirectAction();
    }

    public int CountCanDeleteCell()
    {
        // Returned straight from the simulator's deleteCountCell.
        return currentSimulator.deleteCountCell();
    }

    public void GameClear()
    {
        if (alreadyClear)
        {
            return;
        }

        alreadyClear = true;

        
        // Setting isGameOver also stops a later BasicClearEffectCo flight from clearing again.
        Data_Manager.Instance.isGameOver = true;

        Data_Manager.Instance.GameOverMoveScoreAnim();
        Data_Manager.Instance.OpenResult();
    }

    public void RemoveCellBomb(int x, int y)
    {
        // Finds the panel shown at (x, y) by truncating its Pos to int; when none matches, nothing
        // is pooled.
        int index = panelList.FindIndex(p => {
            return ((int)p.Pos.x == x && (int)p.Pos.y == y);
        });

        if (index > -1)
        {
            // The found index is passed so UnUseObject removes by index without searching again.
            UnUseObject(panelList[index], index);
        }
    }

	public int GetLeftMove()
	{
		return currentSimulator.moveLimit - currentSimulator.moveCount;
	}

	public bool ItemBomb(int x, int y)
	{
        // The board is redrawn only when the simulator reports the bomb took effect.
        bool res = currentSimulator.ItemBomb(x, y);

        if(res)
            MEC.Timing.RunCoroutine(SimulatorDraw(true, currentSimulator.over));

        return res;
	}

	public void ItemBombFloor(int x, int y)
	{
		currentSimulator.ItemBombFloor(x, y);
        MEC.Timing.RunCoroutine(SimulatorDraw(true, currentSimulator.over));
	}

	public void ItemShuffle()
	{
		currentSimulator.ItemShuffle();
        MEC.Timing.RunCoroutine(SimulatorDraw(true, currentSimulator.over));
	}

	public void ItemDeleteBlock(int block)
	{
		// MoveReset runs before DeleteBlock, so the redraw shows the deletion without leftover
		// move data.
		currentSimulator.MoveReset();
		currentSimulator.DeleteBlock(block);
        MEC.Timing.RunCoroutine(SimulatorDraw(true, currentSimulator.over));
	}


    public Simulator.SimCell GetCell(int x, int y)
    {
        // Converts the coordinates to a flat index with the simulator's own GetArray.
        return currentSimulator.grid[currentSimulator.GetArray(x, y)];
    }

    public Simulator.SimCell GetCell(int i)
    {
        return currentSimulator.grid[i];
    }

    public void PrintDebug()
    {
        currentSimulator.printGrid();
    }

    public void CheckScoreAchivement()
    {
        // Classic mode only, and only for a signed-in local user.
        if (MainSceneScript.mode != GameMode.Classic)
            return;

        if (Social.localUser.authenticated == false)
            return;

        int score = Data_Manager.Instance.m_Score;

        // Reports every threshold at or below the score. Example: 8000 reports 7000, 5000, 3000
        // and 2000; below 2000 nothing is reported.
        if (score >= 20000)
        {
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_20000);

            if (score >= 10000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_10000);

            if (score >= 7000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_7000);

            if (score >= 5000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_5000);

            if (score >= 3000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_3000);

            if (score >= 2000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_2000);



        }
        else if (score >= 10000)
        {
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_10000);

            if (score >= 7000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_7000);

            if (score >= 5000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_5000);

            if (score >= 3000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_3000);

            if (score >= 2000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_2000);
        }
        else if (score >= 7000)
        {
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_7000);

            if (score >= 5000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_5000);

            if (score >= 3000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_3000);

            if (score >= 2000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_2000);
        }
        else if (score >= 5000)
        {
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_5000);

            if (score >= 3000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_3000);

            if (score >= 2000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_2000);
        }
        else if (score >= 3000)
        {
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_3000);

            if (score >= 2000)
                Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_2000);
        }
        else if (score >= 2000)
        {
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.Score_2000);
        }
    }

    public void CheckMissionAchivement(int blockNum)
    {
        if (MainSceneScript.mode != GameMode.Classic)
            return;

        // The block is counted for every classic merge, before the sign-in check.
        Data_Manager.Instance.PlusCellGetNum(blockNum);

        // OnClear is set only for the length of ReportMission, so the daily mission popup opens
        // only for clears reported by this call.
        Data_Manager.Instance.m_Mission_Manager.OnClear = (data) => {
            Data_Manager.Instance.dailyMissionCompletePopup.Open(data);
        };
        Data_Manager.Instance.m_Mission_Manager.ReportMission(blockNum, 0);
        Data_Manager.Instance.m_Mission_Manager.OnClear = null;


        // Achievements need a signed-in user and a block number that CheckSuperCellNumber accepts.
        if (Social.localUser.authenticated == false || Data_Manager.Instance.CheckSuperCellNumber(blockNum) == false)
            return;

        // Only powers of two from 2 to 4096 have an achievement; any other block number reports
        // nothing.
        if (blockNum == 2)
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_2);
        else if (blockNum == 4)
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_4);
        else if (blockNum == 8)
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_8);
        else if (blockNum == 16)
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_16);
        else if (blockNum == 32)
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_32);
        else if (blockNum == 64)
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_64);
        else if (blockNum == 128)
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_128);
        else if (blockNum == 256)
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_256);
        else if (blockNum == 512)
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_512);
        else if (blockNum == 1024)
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_1024);
        else if (blockNum == 2048)
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_2048);
        else if (blockNum == 4096)
            Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_4096);
    }

}

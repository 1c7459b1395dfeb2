using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// What the played Simulator asks the view to show, queued until Game_Manager draws: score,
/// combo, block made and continue removals at once (RunDirectAction), the rest after the slide
/// (RunAllAction).
/// </summary>
public static class ActionSet
{
    struct Action
    {
        public ActionType type;
        public int x;
        public int y;
        public int value;
    }

    static readonly List<Action> direct = new List<Action>();
    static readonly List<Action> after = new List<Action>();

    /// <summary>
    /// Called by Game_Manager when a merge animation ends; its listeners are removed each time.
    /// </summary>
    public static UnityEvent OnMergeComplete = new UnityEvent();

    public static void Reset()
    {
        direct.Clear();
        after.Clear();
        OnMergeComplete.RemoveAllListeners();
    }

    /// <summary>
    /// Queues an event at cell (x, y). value: the points for SCORE, the merge count for COMBO,
    /// the block number for BLOCKCREATE, the uid for CLEAR_MISSION, a PARTICLEEFFECT for PARTICLE.
    /// </summary>
    public static void Add(ActionType type, int x, int y, int value)
    {
        bool now = type == ActionType.SCORE || type == ActionType.COMBO || type == ActionType.BLOCKCREATE
            || type == ActionType.BOMB_REMOVE;
        (now ? direct : after).Add(new Action { type = type, x = x, y = y, value = value });
    }

    public static void RunDirectAction()
    {
        Run(direct);
    }

    public static void RunAllAction()
    {
        Run(direct);
        Run(after);
    }

    static void Run(List<Action> list)
    {
        var actions = list.ToArray();
        list.Clear();
        foreach (var a in actions)
            Run(a);
    }

    static void Run(Action a)
    {
        var data = Data_Manager.Instance;
        var game = data.m_Game_Manager;
        Vector3 pos = data.m_BGPanel_Manager.m_BG_List[a.x, a.y].transform.position;
        switch (a.type)
        {
            case ActionType.SCORE:
                data.m_Score += a.value;
                (MainSceneScript.mode == GameMode.Classic ? data.m_TopInfo_Classic : data.m_TopInfo_Stage).UpdateScore();
                break;
            case ActionType.COMBO:
                var combo = ObjectPooler.Get(OBJECTPOOL.COMBO).Spawn(pos, Quaternion.identity, BlockCreate_Manager.m_EffectRoot);
                LeanTween.delayedCall(combo, 1f, () => ObjectPooler.Get(OBJECTPOOL.COMBO).Despawn(combo));
                Effect(PARTICLEEFFECT.COMBOBG, pos);
                break;
            case ActionType.BLOCKCREATE:
                game.CheckMissionAchivement(a.value);
                break;
            case ActionType.CLEAR_MISSION:
                game.MissionClearEffect(a.x, a.y, a.value);
                break;
            case ActionType.CLEAR_FRUIT:
                game.BasicClearEffect(a.x, a.y, OBJECTPOOL.FRUIT_MISSION);
                break;
            case ActionType.CLEAR_FLAG:
                // A flag has no pool of its own; the floor tile's is the closest.
                Effect(PARTICLEEFFECT.FLAG, pos);
                game.BasicClearEffect(a.x, a.y, OBJECTPOOL.TILE_MISSION);
                break;
            case ActionType.CLEAR_TILE:
                game.BasicClearEffect(a.x, a.y, OBJECTPOOL.TILE_MISSION);
                break;
            case ActionType.CLEAR_BUSH:
                game.BasicClearEffect(a.x, a.y, OBJECTPOOL.BUSH_MISSION);
                break;
            case ActionType.CLEAR_LEAF:
                game.BasicClearEffect(a.x, a.y, OBJECTPOOL.LEAF_MISSION);
                break;
            case ActionType.CLEAR_BASICMISSION:
                // The score mission met: the score flies to the mission box, which ends the stage.
                game.BasicClearEffect(a.x, a.y, OBJECTPOOL.SCORE);
                break;
            case ActionType.BREAK_TILE:
                Effect(PARTICLEEFFECT.BREAKTILE, pos);
                break;
            case ActionType.BREAK_BUSH:
                Effect(PARTICLEEFFECT.BREAKBUSH, pos);
                break;
            case ActionType.BREAK_LEAF:
                Effect(PARTICLEEFFECT.BREAKLEAF, pos);
                break;
            case ActionType.BOMB:
                Effect(PARTICLEEFFECT.BOMB, pos);
                break;
            case ActionType.PARTICLE:
                Effect((PARTICLEEFFECT)a.value, pos);
                break;
            case ActionType.BOMB_REMOVE:
                game.RemoveCellBomb(a.x, a.y);
                break;
        }
    }

    static void Effect(PARTICLEEFFECT effect, Vector3 pos)
    {
        Data_Manager.Instance.m_Particle_Manager.PlayEffect(effect, pos, Quaternion.identity, BlockCreate_Manager.m_EffectRoot);
    }
}

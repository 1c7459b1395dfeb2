/*
 * Turns touch or mouse drags that start on the board into one move per gesture, and handles the
 * Escape key. Update filters out loading, game-over, stage-select and blocked states and records
 * the press position. On each drag frame CheckDirection picks a direction once the drag passes a
 * screen-scaled distance, and MoveBlock hands it to the game manager and ends the gesture. A
 * tutorial filter can allow only one direction and report it through tutorialComplete.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Touch_Manager : MonoBehaviour
{
    public DRAG_DIRECTION drag_Direction;

    /// <summary>
    /// Screen-pixel positions; a zero touchUpPos is treated by CheckDirection as no drag yet.
    /// </summary>
    Vector3 touchDownPos;
    Vector3 touchUpPos;

    public BlockCreate_Manager m_BlockCreate_Manager;

    bool moveCheckOn = false;

    public bool isBlockMoving = false;

    public GameObject m_ExitPopup;

    public TutorialEnum tutorialFilter = TutorialEnum.NONE;
    public Action tutorialComplete;

    /// <summary>
    /// True from a press inside the board until release or until a move fires, so one drag yields
    /// at most one move.
    /// </summary>
    bool MoveOn = false;
    void Start()
    {
        drag_Direction = DRAG_DIRECTION.NONE;
        // Keeps touches from also producing mouse events, so the mouse and touch branches below
        // don't both handle one finger.
        Input.simulateMouseWithTouches = false;
    }

    void Update()
    {
        if (Data_Manager.isSceneLoading)
        {
            return;
        }

        // helper code for PC windows system
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Data_Manager.Instance.state == MENU_STATE.CONTINUE || Data_Manager.Instance.state == MENU_STATE.FAILED)
            {
                PopupHelper.Close();
            }

            if (Data_Manager.Instance.isGameOver && !Data_Manager.Instance.isResultEnd)
            {
                return;
            }

            if (UITutorial.currentTutorial != null)
            {
                UITutorial.currentTutorial.CloseForce();
                return;
            }
            else if (PopupHelper.popupStack.Count > 0)
            {
                if (PopupHelper.Close())
                {
                    // nop
                }
            }
            else if (MainSceneScript.mode == GameMode.StageSelect)
            {
                m_ExitPopup.SetActive(true);
            }
            else
            {
                Data_Manager.Instance.m_Button_Manager.PopupOpen(Data_Manager.Instance.m_Button_Manager.m_PausePopup);
            }
        }

        if (Data_Manager.Instance.isGameOver)
        {
            return;
        }

        if (MainSceneScript.mode == GameMode.StageSelect)
        {
            touchDownPos = touchUpPos = Vector3.zero;
            return;
        }

        if (Data_Manager.Instance.cannotMove)
        {
            touchDownPos = touchUpPos = Vector3.zero;
            return;
        }

        if (Data_Manager.Instance.isBlokingAction == true)
        {
            touchDownPos = touchUpPos = Vector3.zero;
            return;
        }

        // The direction is re-evaluated every held frame from the press point, so the move fires
        // on the first frame the drag passes the threshold, not on release.
        if (MoveOn && Input.GetMouseButton(0))
        {
            touchUpPos = Input.mousePosition;
            CheckDirection(touchDownPos, touchUpPos);
            MoveBlock();
        }

        if (Input.GetMouseButtonDown(0))
        {
            // A press outside the board is ignored and also ends this Update early, skipping the
            // touch checks for the frame.
            if (CheckScreenRect() == false)
                return;

            MoveOn = true;
            touchDownPos = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            MoveOn = false;
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (CheckScreenRect() == false)
                    return;

                MoveOn = true;
                touchDownPos = Input.GetTouch(0).position;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                touchUpPos = Input.GetTouch(0).position;
                CheckDirection(touchDownPos, touchUpPos);
                MoveBlock();
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                MoveOn = false;
            }
        }
    }

    /// <summary>
    /// A chosen direction goes to m_Game_Manager.MovePanel and clears MoveOn so the rest of the
    /// drag is ignored; the direction is reset to NONE on every call.
    /// </summary>
    void MoveBlock()
    {
        if (drag_Direction == DRAG_DIRECTION.NONE && MoveOn == false)
        {
            return;
        }

        switch (drag_Direction)
        {
            case DRAG_DIRECTION.UP:
                break;
            case DRAG_DIRECTION.DOWN:
                break;
            case DRAG_DIRECTION.LEFT:
                break;
            case DRAG_DIRECTION.RIGHT:
                break;
            default:
                break;
        }

        if (drag_Direction != DRAG_DIRECTION.NONE)
        {
            Data_Manager.Instance.m_Game_Manager.MovePanel(drag_Direction);
            MoveOn = false;
        }

        drag_Direction = DRAG_DIRECTION.NONE;
    }

    void CheckDirection(Vector3 touchDown, Vector3 touchUp)
    {
        if (touchUp == Vector3.zero || MoveOn == false)
        {
            return;
        }

        Vector3 dif = touchDown - touchUp;

        // crit = 20 * (dpi / 160) * (Screen.height / originScreenHeight); with dpi 320 on a screen
        // twice the origin height, crit = 20 * 2 * 2 = 80 pixels.
        float factor = (float)Screen.height / MainSceneScript.originScreenHeight;

        float dis = dif.magnitude;
        float crit = 20f * (MainSceneScript.dpi / 160f) * factor;

        float difX = dif.x;
        float difY = dif.y;
        float differX = Mathf.Abs(difX);
        float differY = Mathf.Abs(difY);

        if (dis < crit)
        {
            drag_Direction = DRAG_DIRECTION.NONE;
        }
        else
        {
            // Larger axis wins, ties going horizontal. dif is press minus current, so negative y
            // means the finger moved up and positive x means it moved left.
            if (differY > differX)
            {
                if (difY < 0)
                {
                    drag_Direction = DRAG_DIRECTION.UP;
                }
                else
                {
                    drag_Direction = DRAG_DIRECTION.DOWN;
                }
            }
            else
            {
                if (difX > 0)
                {
                    drag_Direction = DRAG_DIRECTION.LEFT;
                }
                else
                {
                    drag_Direction = DRAG_DIRECTION.RIGHT;
                }
            }
        }

        CheckTutorialFilter();
    }

    /// <summary>
    /// With a filter set, only the matching direction invokes tutorialComplete, which must then be
    /// assigned; any other result becomes NONE so MoveBlock does not move.
    /// </summary>
    void CheckTutorialFilter()
    {
        // filter off
        if (tutorialFilter == TutorialEnum.NONE)
            return;

        // left
        if (drag_Direction == DRAG_DIRECTION.LEFT && tutorialFilter == TutorialEnum.TOUCH_LEFT)
        {
            tutorialComplete.Invoke();
        }
        // right
        else if (drag_Direction == DRAG_DIRECTION.RIGHT && tutorialFilter == TutorialEnum.TOUCH_RIGHT)
        {
            tutorialComplete.Invoke();
        }
        // up
        else if (drag_Direction == DRAG_DIRECTION.UP && tutorialFilter == TutorialEnum.TOUCH_UP)
        {
            tutorialComplete.Invoke();
        }
        // down
        else if (drag_Direction == DRAG_DIRECTION.DOWN && tutorialFilter == TutorialEnum.TOUCH_DOWN)
        {
            tutorialComplete.Invoke();
        }
        // skip
        else
        {
            drag_Direction = DRAG_DIRECTION.NONE;
        }

    }

    /// <summary>
    /// Tests the first touch's position, or the mouse position when there is no touch.
    /// </summary>
    public bool CheckScreenRect()
    {
        // The point is tested against the board center rect as seen by camUI.
        return RectTransformUtility.RectangleContainsScreenPoint(Data_Manager.Instance.m_BGPanel_Manager.m_BoardCenter, Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition, MainSceneScript.Instance.camUI);
    }


    /// <summary>
    /// Ends the game at once through Data_Manager.GameOver.
    /// </summary>
    public void Test()
    {
        Data_Manager.Instance.GameOver();
    }
}

/*
 * A scene singleton that places a tutorial pointer arrow over on-screen controls and hides it
 * along with three button highlight frames. Awake stores the instance that the static property
 * returns. ShowMoveBtnArrow turns the arrow toward a direction and pushes it out from the move
 * button. ShowBtnArrow waits one frame, then sets it just above a button with the button's
 * rotation.
 */
using UnityEngine;
using System.Collections;

public class TutorialGUI : MonoBehaviour
{
    static TutorialGUI _instance;

    public GameObject _arrow;
    public GameObject _moveBtnAround;
    public GameObject _attackBtnAround;
    public GameObject _skillBtnAround;

    [Header("Joystick")]
    public GameObject _joystickBackImg;
    public GameObject _move;
    public UISprite   _moveImg;
    public TweenPosition _moveTween;
    public GameObject _l1;
    public GameObject _l2;
    public GameObject _r1;

    public GameObject _skill1;
    public GameObject _skill2;

    [Header("Gear Touch")]
    public GameObject _gearTouchBackImg;

    void Awake()
    {
        _instance = this;
    }

    public static TutorialGUI instance
    {
        get { return _instance; }
    }

    public void HideAll()
    {
        _arrow.SetActive(false);
        _moveBtnAround.SetActive(false);
        _attackBtnAround.SetActive(false);
        _skillBtnAround.SetActive(false);
    }

    public void ShowMoveBtnArrow(Vector2 dir, Transform moveBtnTran, float distance = 100)
    {
        _arrow.SetActive(true);

        // Vector2.Angle is unsigned (0 to 180), so the sign of the dot with right picks the turn
        // direction. For example, dir (1,0) gives z = 90 and dir (-1,0) gives z = -90, measured
        // from straight down.
        if (Vector2.Dot(Vector2.right, dir) > 0)
        {
            _arrow.transform.localEulerAngles = new Vector3(0, 0, Vector2.Angle(-Vector2.up, dir));
        }
        else
        {
            _arrow.transform.localEulerAngles = new Vector3(0, 0, -Vector2.Angle(-Vector2.up, dir));
        }

        // Starts at the button's world position, then offsets in local units along dir. The
        // default distance 100 with dir (0,1) moves it 100 units up.
        _arrow.transform.position = moveBtnTran.position;
        _arrow.transform.localPosition += new Vector3(dir.x, dir.y, 0) * distance;
    }

    public void ShowBtnArrow(Transform btnTrans)
    {
        StartCoroutine(ShowBtnArrowNext(btnTrans));
    }

    IEnumerator ShowBtnArrowNext(Transform btnTrans)
    {
        // Waits one frame before showing the arrow, so it is placed from the button transform as
        // it stands on the next frame.
        yield return null;
        _arrow.SetActive(true);
        _arrow.transform.eulerAngles = Vector3.zero;
        // The 0.25 offset is in world units, not the local units used by ShowMoveBtnArrow.
        _arrow.transform.position = btnTrans.position + new Vector3(0, 0.25f, 0);
        _arrow.transform.rotation = btnTrans.rotation;
    }    
}

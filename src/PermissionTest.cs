/*
 * Asks for Android runtime permissions before moving the game on to scene 1. Start creates an
 * AndroidPermission and routes its check, failure and result events to the handlers here.
 * CheckPermissions asks which of permissions are still denied and requests them together,
 * optionally after a message box. The result handler, an already-granted check and an empty denied
 * list all load scene 1. A failed check starts the request flow again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GooglePlayGames;

public class PermissionTest : MonoBehaviour {
    private const int SINGLE_PERMISSION = 0;
    private const int MULTIPLE_PERMISSION = 1;

    AndroidPermission permissionCheck = null;

    public MessageBox _msgBox;
    public string permission;
    public string[] permissions;
    public string[] needPermissions;

    void Start()
    {
        if(permissionCheck == null)
        {
            permissionCheck = new AndroidPermission();
            // Handlers are wired only when Start first runs; until then CheckPermissions does
            // nothing.
            permissionCheck.Init();
            
            //requestPermissions 사용시 설명화면 호출 없음.
            
            permissionCheck.OnCheckExplainAction = OnCheckExplain;
            permissionCheck.OnCheckNonExplainAction = OnCheckNonExplain;
            permissionCheck.OnCheckAlreadyAction = OnCheckAlready;
            permissionCheck.OnCheckFailedAction = OnCheckFailed;
            permissionCheck.OnResultAction = OnRequestResult;

        }
    }

    public void CheckPermissions()
    {
        //Multiple permission
        if (permissionCheck != null && permissions != null)
        {
            // Only the entries of permissions that DeninedPermissions returns are requested, under
            // request code MULTIPLE_PERMISSION.
            string[] requestPermissions = permissionCheck.DeninedPermissions(permissions);
            if (requestPermissions != null && requestPermissions.Length > 0)
            {
                if (_msgBox != null)
                {
                    // With a message box the request waits for the box's callback; without one it
                    // is sent at once.
                    _msgBox.PlayMessageBox(TextLanguage.GetText("PmsLabel"), Color.white, () =>
                    {
                        permissionCheck.RequestPermissions(requestPermissions, MULTIPLE_PERMISSION);
                    }, 0.0f, 40);
                }
                else
                {
                    permissionCheck.RequestPermissions(requestPermissions, MULTIPLE_PERMISSION);
                }
            }
            else if(requestPermissions != null && requestPermissions.Length <= 0)
            {
                // Nothing is left to request, so the game moves on. A null result does nothing.
                SceneManager.LoadScene(1);
            }
        }
    }

    public void OnCheckExplain(CheckEventArgs args)
    {
        Debug.Log("OnCheckExplain");
    }

    public void OnCheckNonExplain(CheckEventArgs args)
    {
        if (permissionCheck != null)
        {
            // Requests the single permission named in args, under request code SINGLE_PERMISSION.
            permissionCheck.RequestPermission(args.permission, SINGLE_PERMISSION);
        }
    }

    public void OnCheckAlready(CheckEventArgs args)
    {
        SceneManager.LoadScene(1);
        Debug.Log("OnCheckAlready");
    }

    public void OnCheckFailed(ErrorEventArgs errArgs)
    {
        Debug.Log("Cancel");
        // A failed check starts the multiple-permission flow again.
        CheckPermissions();
        //권한 획득 실패
    }
    
    public void OnRequestResult(ResultEventArgs args)
    {

        // check becomes true once any denied permission is also in needPermissions, and the loops
        // stop at the first match. Both outcomes load scene 1 and differ only in the log line.
        if (args.denined.Length > 0)
        {
            bool check = false;
            for (int i = 0; i < args.denined.Length; i++)
            {
                for (int j = 0; j < needPermissions.Length; j++)
                {
                    if (args.denined[i] == needPermissions[j])
                    {
                        check = true;
                        break;
                    }
                }

                if (check==true)
                {
                    break;
                }
            }

            if (check)
            {
                SceneManager.LoadScene(1);
                Debug.Log("not Finish");
            }
            else
            {
                SceneManager.LoadScene(1);
                Debug.Log("Finish");
            }
        }
        else
        {
            SceneManager.LoadScene(1);
            Debug.Log("Finish");
        }
    }
}

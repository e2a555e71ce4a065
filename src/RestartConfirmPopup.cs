/*
 * Confirmation popup that reports Restart or Cancel to the callback passed to Show, and keeps
 * MenuManager's popup count raised while it is open.
 */
using UnityEngine;

public class RestartConfirmPopup : MonoBehaviour {
    
    public enum Result {
        Cancel,
        Restart,
    }

    private System.Action<Result> onClose;

    private User user;
  
    private Result result;

    internal void Show(User user, System.Action<Result> onClose) {
        // Reset on each Show, so closing with Escape or by any path other than OnRestart reports
        // Cancel.
        result = Result.Cancel;
        gameObject.SetActive(true);
        this.onClose = onClose;
        this.user = user;
        MenuManager.instance.popupsCount++;
    }

    public void Hide() {
        if(onClose != null) {
            onClose(result);
        }
        gameObject.SetActive(false);
        MenuManager.instance.popupsCount--;
    }

    public void OnRestart() {
        result = Result.Restart;
        Hide();
    }

    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            Hide();
        }
    }
}

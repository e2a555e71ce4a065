/*
 * A screen of the menus. Show and Hide turn its object on and off; MenuManager calls Show and
 * hands GetHash to its animator. A plain Menu (the main menu) uses the hash of its object's name.
 */
using UnityEngine;

public class Menu : MonoBehaviour {

    public virtual void Show() {
        gameObject.SetActive(true);
    }

    public virtual void Hide() {
        gameObject.SetActive(false);
    }

    public virtual int GetHash() {
        return Animator.StringToHash(name);
    }
}

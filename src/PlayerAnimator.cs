using UnityEngine;

public class PlayerAnimator : MonoBehaviour {

    public Animator animator;
    //One model for each character, in the order of CharacterSelection's characterIndex
    public GameObject[] characters;

    void Start()
    {
        UpdateCharacter();
    }

    public void PlayAnimation(ANIMATIONS animation)
    {
        animator.Play(animation.ToString());
    }

    //Shows the saved character's model and hides the others
    public void UpdateCharacter()
    {
        int selectedCharacter = PlayerPrefs.GetInt("selectedCharacter", 0);
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].SetActive(i == selectedCharacter);
        }
    }
}

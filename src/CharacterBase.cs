/*
 * Holds a character model's visual pieces: its Animator, its skinned mesh, and the crown, skull
 * and rank markers above it. Awake caches the components and hides the crown and skull. Other code
 * then toggles effects, updates the rank text, and shows or hides the whole model with a given
 * material.
 */
using UnityEngine;
using TMPro;

public class CharacterBase : MonoBehaviour
{
    public int id;

    [SerializeField] private GameObject stepFx;
    [SerializeField] private GameObject slideFx;

    [SerializeField] private GameObject crown;
    [SerializeField] private GameObject skull;
    [SerializeField] private TextMeshPro rankField;
    private Animator anim;
    private SkinnedMeshRenderer render;

    void Awake()
    {
        anim = GetComponent<Animator>();
        render = GetComponentInChildren<SkinnedMeshRenderer>();

        SetSkullState(false);
        SetCrownState(false);
    }

    public void SetStepState(bool state)
    {
        stepFx.gameObject.SetActive(state);
    }
    public void SetSlideState(bool state)
    {
        slideFx.gameObject.SetActive(state);
    }
    public void SetRankState(bool state)
    {
        rankField.gameObject.SetActive(state);

    }
    public void SetSkullState(bool state)
    {
        skull.gameObject.SetActive(state);      
    }
    public void SetCrownState(bool state)
    {
        crown.gameObject.SetActive(state);      
    }
    public void SetIconsDirection(Vector3 direction)
    {
        // Each marker's right axis is set to the direction, and the rank text is turned through
        // its parent, so the text keeps its own local rotation.
        crown.transform.right = direction;
        skull.transform.right = direction;
        rankField.transform.parent.right = direction;
    }
    public void UpdateRank(int rank)
    {
        rankField.text = rank.ToString();
    }

    public Animator GetAnim()
    {
        return anim;
    }


    public void SetDisableCharacter()
    {
        gameObject.SetActive(false);
    }
    public void SetActiveCharacter(Material playerMaterial)
    {
        gameObject.SetActive(true);
        render.material = playerMaterial;
    }
}

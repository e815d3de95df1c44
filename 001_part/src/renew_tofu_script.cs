/*
 * Hides its own renderer at start; Posey plays pozSound and instantiates prefabTofu, storing the
 * copy as the CutSceneManager's currentCutGroup.
 */
using UnityEngine;

public class renew_tofu_script : MonoBehaviour
{
    private GameObject knifeReset;
    public SoundDefinition pozSound;
    public GameObject prefabTofu;

    void Start()
    {
        GetComponent<Renderer>().enabled = false;
    }

    public void Posey()
    {
        AudioSystem.Play(pozSound, gameObject);
        FindObjectOfType<CutSceneManager>().currentCutGroup = Instantiate(prefabTofu);
	}
}

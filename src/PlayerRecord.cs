using UnityEngine;
using UnityEngine.UI;

public class PlayerRecord : MonoBehaviour
{
    public InputField nameInput;
    // Start is called before the first frame update
    void Start()
    {
        // Uses "Player" when no name has been saved.
        nameInput.text = PlayerPrefs.GetString("name", "Player");
    }

    public void SaveName()
    {
        PlayerPrefs.SetString("name", nameInput.text);
		XSingleton<ADVManager>.Instance.Name_Success_Click();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

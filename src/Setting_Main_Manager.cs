/*
 * Fills the nickname label and the flag image from GlobalData each time the object is enabled,
 * finding the flag sprite by name in Main's AllFalgSprite list.
 */
using UnityEngine;
using UnityEngine.UI;

public class Setting_Main_Manager : MonoBehaviour
{
    public Text NickName;
    public Image FlagImage;

    private Main mainManager;

    private void OnEnable()
    {
        if (mainManager == null)
        {
            mainManager = FindObjectOfType<Main>();
        }

        NickName.text = GlobalData.Nickname;
        FlagImage.sprite = mainManager.AllFalgSprite.Find(x => x.name == GlobalData.nameFlag);
    }
}

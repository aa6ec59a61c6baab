using UnityEngine;

/// <summary>
/// The collider's offset.x selects the zone type. -1 and 1 are edge zones that travel automatically
/// once the player's x passes this object. 0 shows the travel button. Objects tagged "Travel house
/// trigger" drive the house button instead.
/// </summary>
public class TravelTrigger : MonoBehaviour
{
    private GameObject player;
    private BoxCollider2D _collider;
    private GameManager gManager;
    private bool isButtonActive;
    private bool isButtonHouseActive;
    private bool isTriggerHouse;
    private bool isTrigger;

    private void Awake()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        _collider = GetComponent<BoxCollider2D>();
        gManager = FindObjectOfType<GameManager>();
    }

    //отключа если мы вышли из зоны дома и кнопка для перехода в дом осталась видимой
    private void OnEnable()
    {
        // A house button left visible by another zone is hidden when this trigger is enabled,
        // unless the player is inside this house zone.
        if (!isTriggerHouse && gManager.TravelButtonHouse.activeSelf)
            gManager.TravelButtonHouse.SetActive(false);
    }

    private void Update()
    {
        Manage();
    }

    private void Manage()//Activate buttons when we enter trigger-zone
    {

        // Offsets are compared exactly, so the inspector values must be exactly -1, 0 or 1.
        if (_collider.offset.x == -1 && player.transform.position.x <= transform.position.x)//левая зона для перехода в деревню, игрок приблизился к зоне и мы перенаправляем его
        {
            Travel(name);
        }
        if (_collider.offset.x == 1 && player.transform.position.x >= transform.position.x)//правая зона для перехода в лес, игрок приблизился к зоне и мы перенаправляем его
        {
            Travel(name);
        }

        if (_collider.offset.x == 0 && isTrigger)//зона дома
        {
            // The button state is applied here each frame. While isTrigger is false this line does
            // nothing, and OnTriggerExit2D hides the button.
            gManager.TravelButton.SetActive(isButtonActive);//передаем statement в boolean
        }

        if (isTriggerHouse)
        {
            gManager.TravelButtonHouse.SetActive(isButtonHouseActive);
        }

    }

    private void Travel(string nameCase)
    {
        gManager.Travel(nameCase);
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            //if suitable don`t use "house case"
            if (!CompareTag("Travel house trigger"))
            {
                if (_collider.offset.x == 0)//проверка зоны
                {
                    //Если первый запуск, то выводим сообщения для обучения
                    if (GlobalData.TutorialStage >= 3)
                    {
                        isTrigger = true;
                        isButtonActive = true;//передаем в зону переменную: какой передать statement кнопке
                        // The trigger's object name is passed to GameManager to identify the
                        // destination.
                        gManager.NameLevelTrigger = name;
                    }
                    else
                    {
                        switch (GlobalData.TutorialStage)
                        {
                            case 0:
                                //проверка здания зоны и далее проверка указнного target объекта на месте
                                if (FindObjectOfType<TutorialManager>().step > 3 || FindObjectOfType<TutorialManager>().step == 3 && player.GetComponent<PlayerController>().CurrentWeapon != null && player.GetComponent<PlayerController>().KitCount>0)
                                {
                                    isTrigger = true;
                                    isButtonActive = true;//передаем в зону переменную: какой передать statement кнопке
                                    gManager.NameLevelTrigger = name;
                                }
                                
                                break;
                            case 1:
                                
                                break;
                            case 2:
                                
                                break;
                        }
                    }
                }
            }
            else// НА текущим зоной, является зоной дом
            {
                isTriggerHouse = true;
                isButtonHouseActive = true;
                // The house trigger's object name must parse as an integer index into AllHouses.
                // int.Parse throws on anything else.
                gManager.targetHouse = gManager.AllHouses[int.Parse(name)];//берем информацию конкретно с дома на котором находится игрок
            }
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            //if suitable don`t use "house case"
            if (!CompareTag("Travel house trigger"))
            {
                if (_collider.offset.x == 0)
                {
                    isTrigger = false;
                    isButtonActive = false;
                    gManager.TravelButton.SetActive(false);
                }
            }
            else//house case
            {
                isTriggerHouse = false;
                isButtonHouseActive = false;
                gManager.targetHouse = null;
                gManager.TravelButtonHouse.SetActive(false);

            }
        }
    }
}

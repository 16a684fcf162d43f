/*
 * Switches the skybox and the light together by index. When a toggle turns on, its skybox is
 * applied, and the shared sceneLight is replaced by a copy of its light prefab, which keeps the
 * old light's on/off state. Q and E step through the toggles and wrap around, and the toggles then
 * trigger the same switch.
 */
using UnityEngine;
using UnityEngine.UI;


public class ChangeBackground : MonoBehaviour {


    public Toggle[] toggleList;
    public Material[] skyboxs;
    public GameObject[] lights;

    /// <summary>
    /// Indexes toggleList, skyboxs and lights alike, so the three arrays must line up.
    /// </summary>
    int m_index;
    int m_maxCount;

    /// <summary>
    /// 外部可能需要修改灯光
    /// </summary>
    public static GameObject sceneLight;
    public static bool lightIsOn = true;
    void Start () {
        for (int i = 0; i < toggleList.Length; i++)
        {
            toggleList[i].onValueChanged.AddListener((isOn) => {
                OnValueChanged(isOn);
            });

        }
        m_maxCount = skyboxs.Length;
        init();
    }
    void OnValueChanged(bool isOn)
    {
        if (!isOn)
        {
            return;
        }
        for (int i = 0; i < toggleList.Length; i++)
        {
            if (toggleList[i].isOn)
            {
                m_index = i;
                RenderSettings.skybox = skyboxs[i];
                // False when there is no light or it was destroyed, so the new light then starts
                // off.
                lightIsOn = sceneLight && sceneLight.activeSelf;
                Destroy(sceneLight);
                sceneLight = Instantiate(lights[m_index], Vector3.zero, Quaternion.identity) as GameObject;
                sceneLight.name = "Light";
                sceneLight.SetActive(lightIsOn);
                break;
            }
        }
    }

    public void init()
    {
        RenderSettings.skybox = skyboxs[m_index];
        sceneLight = GameObject.Find("Light");
        Destroy(sceneLight);
        sceneLight = Instantiate(lights[m_index], Vector3.zero, Quaternion.identity) as GameObject;
        // Start builds the first light from index 0.
        sceneLight.name = "Light";
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            if (m_index - 1 < 0)
            {
                m_index = m_maxCount - 1;
            }
            else
            {
                m_index--;
            }
            // Turning the toggle on fires OnValueChanged, which does the swap; with 3 skyboxes, Q
            // from 0 goes to 2.
            toggleList[m_index].isOn = true;
        }
        else if (Input.GetKeyDown(KeyCode.E))
        {
            if (m_index + 1 == m_maxCount)
            {
                m_index = 0;
            }
            else
            {
                m_index ++;
            }
            toggleList[m_index].isOn = true;
        }
    }
}

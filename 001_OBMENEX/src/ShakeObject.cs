/*
 * Shakes the object named "New Game Object" after a quick double click that lands on a collider.
 * The second press must come within 0.2 s of the first. The release must follow within 0.2 s of
 * that press and within 0.5 screen pixels of it. Every press stops any running shake and puts the
 * target back at the world origin. As a result, each shake starts from the origin.
 */
using System.Collections;
using System.Collections.Generic;


using DG.Tweening;


using UnityEngine;
using UnityEngine.UI;

public class ShakeObject : MonoBehaviour
{
    private float m_clickTime = 0;
    /// <summary>
    /// This holds 0, 1 or 2 presses. A press that is too late starts the count again at 1.
    /// </summary>
    private float m_clickCount = 0;
    private Vector3 m_mousePosition;
    private Coroutine m_shakeCoroutine;

    // Use this for initialization
    void Start ()
    {

    }

    // Update is called once per frame
    void Update () {
        if (Input.GetMouseButtonDown(0)) {

            Transform target = GameObject.Find("New Game Object").transform;
            if (m_shakeCoroutine != null) StopCoroutine(m_shakeCoroutine);
            target.position = Vector3.zero;

            m_mousePosition = Input.mousePosition;
            if (m_clickCount == 1 && Time.time - m_clickTime < 0.2f) {
                m_clickCount = 2;
                m_clickTime = Time.time;
            }
            else {
                m_clickCount = 1;
                m_clickTime = Time.time;
            }
        }
        else if (Input.GetMouseButtonUp(0) && m_clickCount == 2 && Time.time - m_clickTime < 0.2f && Vector3.Distance(Input.mousePosition, m_mousePosition) < 0.5f) {
            // This is reached only on the release that ends a valid double click. A ray from the
            // main camera must also hit a collider before the shake starts.
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit)) {
                Transform target = GameObject.Find("New Game Object").transform;
                if (m_shakeCoroutine != null) StopCoroutine(m_shakeCoroutine);
                target.position = Vector3.zero;
                m_shakeCoroutine = StartCoroutine(DoShake(target));
            }
        }
    }

    IEnumerator DoShake(Transform target) {
        float shakeStrength = 100f;
        float rate = 14f;
        float shakeTime = 5f;
        float t = 0f;
        // t runs from 0 to 1 over shakeTime. At 0.2 per second, it takes 5 seconds.
        float speed = 1f / shakeTime;
        Vector3 orgPosition = target.position;

        while (t < 1f) {
            t += Time.deltaTime * speed;
            // The target circles in XY, turning about 14 radians in all, with a radius that falls
            // linearly from 100 to 0. At t = 0 it jumps to (0, 100, 0) above the start. At t = 0.5
            // the radius is 50.
            target.position = orgPosition + new Vector3(Mathf.Sin(rate * t), Mathf.Cos(rate * t), 0f) * Mathf.Lerp(shakeStrength, 0f, t);
            yield return null;
        }
    }

}

/*
 * Moves the enemy left each frame by speed times coefficient times frame time, subtracts damage
 * from blood and destroys it at zero or below, and lets slowDown set the coefficient for a time
 * before restoring it to 1.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Walks toward the heroes (-x) at Speed x CoefficientSpeed a second; Bullet leads its shots by
/// that speed.
/// </summary>
public class Enemy : MonoBehaviour
{
    public int blood;
    float speed;
    float coefficientSpeed = 1;

    public float Speed { get => speed; set => speed = value; }
    public float CoefficientSpeed { get => coefficientSpeed; set => coefficientSpeed = value; }

    void Update()
    {
        transform.position = new Vector3(transform.position.x - speed * coefficientSpeed * Time.deltaTime, transform.position.y, transform.position.z);
    }

    public void changeBlood(int dame)
    {
        blood -= dame;
        if (blood <= 0)
        {
            Destroy(gameObject);
        }
    }

    public void slowDown(float coefficient, float time)
    {
        // A new slow cancels the running one, so the old timer can't reset the coefficient to 1 in
        // the middle of the new slow.
        StopAllCoroutines();
        StartCoroutine(delaySlow(coefficient, time));
    }

    IEnumerator delaySlow(float coefficient, float time)
    {
        coefficientSpeed = coefficient;
        yield return new WaitForSeconds(time);
        coefficientSpeed = 1;
    }
}

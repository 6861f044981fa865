/*
 * A card that holds a numeric id, a level and a home position. resetPosition moves the card back
 * to that position.
 */
using UnityEngine;

public class Card : MonoBehaviour {

    private Vector2 defaultPosition;
    public int level;
    public int name;
	// Use this for initialization
	void Start () {
        // Captures wherever the card stands when Start runs, which is the position defaultCard set
        // if it ran first.
        defaultPosition = transform.position;
	}
	
    public void defaultCard(string name, Vector2 defaultPosition, int level)
    {
        gameObject.name = name;
        // The name must be an integer string, or int.Parse throws.
        this.name = int.Parse(name);
        this.defaultPosition = defaultPosition;
        gameObject.transform.position = defaultPosition;
        this.level = level;
    }

    public void resetPosition()
    {
        transform.position = defaultPosition;
    }
}

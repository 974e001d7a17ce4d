/*
 * Keeps a health fill bar floating over the player on screen and colours it by remaining health.
 * One instance registers itself in Awake. It needs Player.Instance to exist by then, because it
 * finds its two anchor transforms on the player. SetHealthAmount sets the fill and colour, and
 * LateUpdate moves the bar after the player has moved each frame.
 */
using System;
using UnityEngine;

public class HealthBar : MonoBehaviour 
{
    private static HealthBar _instance;

	private Transform HealthBarAnchorX;
    private Transform HealthBarAnchorY;

    public UIFilledSprite Healthbar;

    public static bool Enabled
    {
        set
        {
            _instance.gameObject.SetActive(value);
        }
    }

	void Awake () 
	{
        if (_instance == null)
            _instance = this;
        else
            throw new InvalidOperationException("Duplicate HealthBar instance");
		HealthBarAnchorX = Player.Instance.transform.FindChildRecursively("HealthbarAnchorX");
	    HealthBarAnchorY = Player.Instance.transform.FindChildRecursively("LifeBar");
	}

    public static void SetHealthAmount(float fillAmount)
    {
        _instance.Healthbar.fillAmount = fillAmount;
        // Above half health is green, above a fifth is yellow, and a fifth or less is red; exactly
        // 0.5 gives yellow.
        if (fillAmount > 0.5f)
            _instance.Healthbar.color = new Color(0, 1, 0);
        else if (fillAmount > 0.2f)
            _instance.Healthbar.color = new Color(1, 1, 0);
        else
            _instance.Healthbar.color = new Color(1, 0, 0);
    }
	
	void LateUpdate ()
	{

	    var viewportPoint = Camera.mainCamera.WorldToViewportPoint(HealthBarAnchorX.position);
	    float yPosition;
	    // While crouching, the height comes from the LifeBar anchor instead, and the horizontal
	    // position still follows the X anchor.
	    if (Player.Instance.State == Player.PlayerState.Crouch)
	    {
	        var rawViewportPoint = Camera.mainCamera.WorldToViewportPoint(HealthBarAnchorY.position);
	        yPosition = rawViewportPoint.y;
	    }
	    else
	    {
	        yPosition = viewportPoint.y;
	    }

	    // Moves 30% of the remaining distance each frame, so the bar trails the player smoothly.
	    transform.position = Vector3.Lerp(transform.position,
	        GameUI.Camera.ViewportToWorldPoint(new Vector3(viewportPoint.x, yPosition, 0)),
	        0.3f);
	
	}
}

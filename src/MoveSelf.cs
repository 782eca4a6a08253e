/*
 * After the delay, translates along the local up axis, or against it for down, at moveSpeed, which
 * grows by addSpeed per second in both directions.
 */
using UnityEngine;

public class MoveSelf : DelayBehavior
{
    public float moveSpeed = 10.0f;
    public float addSpeed = 1.0f;

    public enum MoveDirection
    {
        up = 1,
        down = 2
    }
    /// <summary>
    /// Only up and down are handled; any other value leaves the object in place.
    /// </summary>
    public MoveDirection direction = MoveDirection.up;
  
    public override void UpdateEffect()
    {
        switch (direction)
        {
            case MoveDirection.up:
                transform.Translate(Vector3.up * Time.deltaTime * moveSpeed);
                moveSpeed += addSpeed * Time.deltaTime;
                break;
            case MoveDirection.down:
                transform.Translate(Vector3.up * Time.deltaTime * (-moveSpeed));
                moveSpeed  += addSpeed * Time.deltaTime;
                break;
            default:
                break;
        }

    }
}

/*
 * Describes a zipline as a straight line between two scene objects, with a speed factor. Its
 * geometry works in the XY plane with z dropped. GetClosestPoint projects a position onto that
 * line for ZiplineControl. The context-menu method prints an estimated ride time in the editor.
 */
using UnityEngine;

public class Zipline : PlatformBase
{
    public GameObject startPosition;
    public GameObject finishPosition;
    public float speedMultiplier;

    public Vector3 GetZiplineDirection()
    {
        // Normalisation happens before z is zeroed. If the ends differ in z, the returned vector
        // can be shorter than unit length.
        var pos = (finishPosition.transform.position - startPosition.transform.position).normalized;
        return new Vector3(pos.x, pos.y, 0f);
    }
    public Vector3 GetFinishPosition()
    {
        return finishPosition.transform.position;
    }

    public float GetZiplineMultiplier()
    {
        return speedMultiplier;
    }

    public Vector3 GetClosestPoint(Vector3 target)
    {
        var lineDir = GetMoveAxisPosition(finishPosition.transform.position) - GetMoveAxisPosition(startPosition.transform.position);
        var toTargetPos = GetMoveAxisPosition(target) - GetMoveAxisPosition(startPosition.transform.position);
        var toTargetPosDist = toTargetPos.magnitude;
        // The cosine of the angle times the target distance is the scalar projection of the target
        // onto the line. It is not clamped, so the point can fall before the start or past the
        // finish. The start's z is kept in the result.
        float lenghtToClosestPointOnLine = Mathf.Cos(Vector3.Angle(lineDir, toTargetPos) * Mathf.Deg2Rad) * toTargetPosDist;
        Vector3 closestPointOnLine = startPosition.transform.position + lineDir.normalized * lenghtToClosestPointOnLine;

        return closestPointOnLine;
    }

    private Vector3 GetMoveAxisPosition(Vector3 position)
    {
        return new Vector3(position.x, position.y, 0f);
    }

    [ContextMenu("Calculate Time")]
    public void CalculateFullTime()
    {
        var distance = (finishPosition.transform.position - startPosition.transform.position).magnitude;
        // Example: a distance of 19 with a speedMultiplier of 2 gives 19 / 19, so it prints 1.
        var speed = speedMultiplier * 9.5f;
        print(distance / speed);
    }
}

/*
 * Follows the player each frame. It eases toward a point offset along the player's own axes, then
 * turns toward the player with an extra fixed angle.
 */
using UnityEngine;

public class Camera3D : MonoBehaviour {
    [SerializeField] private Vector3 offset;
    [SerializeField] private Vector3 angleOffset; 
    [SerializeField] private float lerpTime;

    private PlayerControl player { get { return PlayerControl.Instance; } }

    void Update()
    {
        updateCamera();
    }


    private void updateCamera()
    {
        // offset is in player space: z along forward, y along up and x along right. For example,
        // (0, 2, -5) sits 5 units behind and 2 above the player.
        var pos = player.transform.position + player.transform.forward * offset.z + player.transform.up * offset.y + player.transform.right * offset.x;

        // The easing depends on frame rate: with lerpTime 5 at 60 fps, each frame covers about 8%
        // of the remaining gap.
        Vector3 t_Position = Vector3.Lerp(transform.position, pos, Time.deltaTime * lerpTime);

        var rot = Quaternion.LookRotation(player.transform.position - t_Position);
        rot.eulerAngles += angleOffset;

        transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.deltaTime * lerpTime);

        transform.position = t_Position;
    }
}

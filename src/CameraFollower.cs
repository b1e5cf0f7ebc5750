/*
 * Places the camera behind and above the player and keeps it there with smoothing. SetCamera puts
 * the camera at its start offset, pulled back 30 units on z when FirebaseController.CameraTween is
 * set, and AnimateCamera then slides it forward before turning following on. LateUpdate tracks the
 * player only while followPlayer is set. WinCam switches to a closer offset and starts a coroutine
 * that eases toward it, and that coroutine keeps running until SetCamera calls StopAllCoroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class CameraFollower : MonoBehaviour
{
    [SerializeField] private Controller player;       
    [SerializeField] private float speed;          
    [SerializeField] private float zDistance;      
    [SerializeField] private float height;        
    [SerializeField] private float moveDistance;   

    private float snapDistance = 40f;         
    [SerializeField] private float snapSpeed = 0.1f;   
    private Vector3 velocity = Vector3.zero;  
    private Vector3 offset;
    private Vector3 camDefultEuler;

    public bool followPlayer;
    void Start()
    {
        followPlayer = false;
        // Captured once so that SetCamera can restore the starting rotation later.
        camDefultEuler = transform.eulerAngles;
    }
    public void SetCamera()
    {
        followPlayer = false;
        StopAllCoroutines();
       
        // With zDistance 10 and height 4 the offset is (0, 4, -10), and the player's camera
        // direction then shifts it by moveDistance.
        offset = -Vector3.forward * zDistance + Vector3.up * height;
        Vector3 camPos = player.transform.position + offset;
        camPos += player.GetCamDirection() * moveDistance;
        transform.eulerAngles = camDefultEuler;

        if (FirebaseController.CameraTween)
        {
            transform.position = camPos - new Vector3(0f, 0f, 30f);
        }
        else
        {
            transform.position = camPos;
        }
        
    }

    public void AnimateCamera()
    {
        if (FirebaseController.CameraTween)
        {
            followPlayer = false;         
            Sequence sq = DOTween.Sequence();

            // Moving to the current position for one second works as a hold before the 0.7 second
            // push forward that undoes the 30 unit pullback from SetCamera.
            sq.Append(transform.DOMove(transform.position, 1f));
            sq.Append(transform.DOMove(transform.position + new Vector3(0f, 0f, 30f), 0.7f));
            sq.OnComplete(() => {

                followPlayer = true;
            });
            sq.Play();
            
        }
        else
        {
            followPlayer = true;
        }
    }
    public void WinCam(Controller player)
    {
        
        offset = -Vector3.forward * 12f + Vector3.up * 3f;
        Vector3 camPos = player.transform.position + offset;
        camPos += player.GetCamDirection() * 1f;
        StartCoroutine(FinishFx(camPos, player.transform.position));
        followPlayer = false;
    }

    IEnumerator FinishFx(Vector3 target, Vector3 player)
    {
        while (true)
        {
            transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * 2f);
            yield return new WaitForEndOfFrame();
        }
    }
    private void LateUpdate()
    {
        if (followPlayer)
        {
            float distance = Vector3.Distance(transform.position, player.transform.position);
            offset = -Vector3.forward * zDistance + Vector3.up * height;

            Vector3 camPos = player.transform.position + offset;
            // While the player is on air boots, the camera keeps the plain offset with no
            // directional lead.
            if (player.GetState() != PlayerState.OnAirBoots)
            {
                camPos += player.GetCamDirection() * moveDistance;
            }
           
           
            if (distance < snapDistance)
            {
                // Smoothing time shrinks as the player speeds up: speed 0.2 with multiplier 2
                // gives 0.1, and with multiplier 0.5 gives 0.4, which is clamped to 0.3.
                float newSpeed = speed * (1 / player.GetSpeedMultiplier());      
                newSpeed = Mathf.Clamp(newSpeed, 0.1f, 0.3f);
                transform.position = Vector3.SmoothDamp(transform.position, camPos, ref velocity,newSpeed);
            }
            else
            {
                // Beyond snapDistance, the fixed snapSpeed smoothing time lets the camera catch up
                // when the player ends up far away.
                transform.position = Vector3.SmoothDamp(transform.position, camPos, ref velocity, snapSpeed);
            }
        }  
    }
    public void ChangeZDistance(float value)
    {
        zDistance = value;
    }
}

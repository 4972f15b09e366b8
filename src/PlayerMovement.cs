/*
 * Movement, aiming and fire input for a networked player. Awake puts the player on the first
 * untaken PlayerSpawnPoint. For the local player outside the UI, FixedUpdate moves the rigidbody
 * from the input axes, turns it toward the mouse and animates it; other players are animated from
 * their observed position change. Update fires and reloads PHelp.instance.currentWeapon, but
 * ignores input while a building weapon is active and until the mouse button is released
 * afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

public class PlayerMovement : NetworkBehaviour
{
    public float speed = 6f;

    [HideInInspector] public List<FiringMechanism_InGame> weapons = new List<FiringMechanism_InGame>();

    Vector3 movement;
    Animator anim;
    Rigidbody playerRigidbody;

    public bool relativeControls = false;

    /// <summary>
    /// Set on the server through CmdIsInUI, so other clients also see when this player is in a
    /// menu.
    /// </summary>
    [HideInInspector][SyncVar] public bool isInUI = false;

    Vector3 prevPos;
    Vector3 diff;

    [HideInInspector] public bool isBuilding = false;
    bool wasBuilding = false;

    WeaponSpawPosition wsp;

    [Command]
    public void CmdIsInUI(bool state)
    {
        isInUI = state;
    }

    public float test;

    public PlayerHealth playerHealth;

    void Awake()
    {
        playerHealth = GetComponent<PlayerHealth>();
        anim = GetComponentInChildren<Animator>();
        playerRigidbody = GetComponentInChildren<Rigidbody>();

        List<PlayerSpawnPoint> sps = new List<PlayerSpawnPoint>(FindObjectsOfType<PlayerSpawnPoint>());
        for(int i = 0; i < sps.Count; i++)
        {
            // Setting hasPlayer makes later players skip this point; if every point is taken the
            // position is left as it is.
            if(!sps[i].hasPlayer)
            {
                transform.position = sps[i].transform.position;
                transform.rotation = sps[i].transform.rotation;
                sps[i].hasPlayer = true;
                break;
            }
        }
    }


    void FixedUpdate()
    {
        if (playerHealth.isDead)
        {
            return;
        }

        if (!isInUI && isLocalPlayer)
        {
            float h = Input.GetAxisRaw("Horizontal");
            float v = Input.GetAxisRaw("Vertical");

            Move(h, v);

            // The player does not turn toward the mouse while a building weapon is equipped.
            if (!PHelp.instance || !PHelp.instance.currentWeapon || !PHelp.instance.currentWeapon.isBuilding)
            {
                Turning();

            }

            Animating(h, v);
        }
        else
        {
            // Players without local input derive movement from the change since the last fixed
            // step.
            movement = transform.position - prevPos;
            Animating(movement.x, movement.z);
        }

        prevPos = transform.position;
        // Lerping by deltaTime damps leftover physics velocity toward zero gradually instead of
        // clearing it.
        playerRigidbody.velocity = Vector3.Lerp(playerRigidbody.velocity, Vector3.zero, Time.deltaTime);

    }


    void Update()
    {
        if(!wsp)
        {
            wsp = GetComponentInChildren<WeaponSpawPosition>();
        }

        // Once a building weapon was active, fire and reload input stays ignored until a
        // left-button release happens with no building weapon equipped, so the click held over
        // from building does not also shoot.
        if (wasBuilding)
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (!PHelp.instance || !PHelp.instance.currentWeapon || !PHelp.instance.currentWeapon.isBuilding)
                {
                    wasBuilding = false;
                }
            }

            return;
        }
        else
        {
            if (PHelp.instance && PHelp.instance.currentWeapon && PHelp.instance.currentWeapon.isBuilding)
            {
                wasBuilding = true;
            }
        }
        if (Input.GetMouseButton(0) && !isInUI && isLocalPlayer)
        {
            // IsPointerOverGameObject stops clicks on UI elements from firing.
            if(PHelp.instance && PHelp.instance.currentWeapon && !PHelp.instance.currentWeapon.isBuilding && !EventSystem.current.IsPointerOverGameObject())
                PHelp.instance.currentWeapon.Shoot();
        }

        if(Input.GetKeyDown(KeyCode.R) && !isInUI && isLocalPlayer)
        {
            if (PHelp.instance && PHelp.instance.currentWeapon && !PHelp.instance.currentWeapon.isBuilding  && !EventSystem.current.IsPointerOverGameObject())
                PHelp.instance.currentWeapon.Reload();
        }
    }

    void Move(float h, float v)
    {
        if (relativeControls)
        {
            // Relative mode moves along the player's own facing; otherwise the axes map to world X
            // and Z.
            movement = v * transform.forward + h * transform.right;
            // Normalizing keeps diagonals at full speed only: h=1, v=1, speed 6, deltaTime 0.02
            // moves 0.12 units rather than about 0.17.
            movement = movement.normalized * speed * Time.deltaTime;
            Vector3 newPos = transform.position + movement;
            playerRigidbody.MovePosition(newPos);
        }
        else
        {
            movement.Set(h, 0, v);
            movement = movement.normalized * speed * Time.deltaTime;
            Vector3 newPos = transform.position + movement;
            playerRigidbody.MovePosition(newPos);
        }
        if (PlayerStatistics.instance)
        {
            PlayerStatistics.instance.UpdateDistanceMoved(movement);
            PlayerStatistics.instance.SetDistanceTraveledAtStartOfNight();
        }
    }

    void Turning()
    {
        float posY = transform.position.y;
        if (wsp)
        {
            posY = wsp.transform.position.y;
        }

        Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        // The aim plane is horizontal at the weapon spawn height, or the player's height without
        // one; an upward normal needs distance -posY.
        Plane floor = new Plane(Vector3.up, -posY);

        float distToGround = 1;

        // If the ray is parallel to the plane, Raycast returns false and sets distToGround to 0,
        // so the aim point falls back to the ray origin.
        floor.Raycast(camRay, out distToGround);

        Vector3 dir = (camRay.origin + camRay.direction * distToGround) - transform.position;

        dir.y = playerRigidbody.position.y;
        Vector3 targetRotaEuler = Quaternion.LookRotation(dir).eulerAngles;
        // Only the yaw of the look rotation is kept, so the player stays upright.
        targetRotaEuler.x = 0;
        targetRotaEuler.z = 0;

        Quaternion targetRota = Quaternion.Euler(targetRotaEuler);
        playerRigidbody.MoveRotation(targetRota);
    }

    void Animating(float h, float v)
    {
        if (!anim)
        {
            // A call that finds no Animator only looks one up and skips animating that step.
            anim = GetComponentInChildren<Animator>();
            return;
        }

        // The speeds come from the real position change, not from h and v. The change is turned
        // into the animator's local space and divided by deltaTime, so 0.12 units in 0.02 s gives
        // Speed 6.
        diff = transform.position - prevPos;
        diff = anim.transform.InverseTransformDirection(diff);
        diff = diff / Time.deltaTime;
        
        anim.SetFloat("Speed", diff.magnitude);
        anim.SetFloat("SpeedX", diff.x);
        anim.SetFloat("SpeedY", diff.z);
    }
}

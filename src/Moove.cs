using UnityEngine;

/// <summary>
/// Hold still to charge a jump and release to jump; sliding more than 70 pixels switches to
/// turning.
/// </summary>
public class Moove : MonoBehaviour
{
    private Rigidbody Rb;
    public float VitesseMoove = 200;
    public float JumpForce = 3.5f;
    public float UpForce = 1.8f;
    public float ForwardForce = 2f;
    
    public AudioClip Jump;
    public AudioClip GroundTouch;

    private bool IsGrounded = true;
    private bool IsRot;

    private float jumpPressure;
    /// <summary>
    /// At 8 per second the maximum of 15 is reached after about 1.9 seconds of holding.
    /// </summary>
    private float maxJump = 15;
    private float minJump = 0;
    public GameObject Body;
    
    private Vector3 NormalScale;

    private float pos_dep_doigt;
    // Start is called before the first frame update
    void Start()
    {
        Rb = GetComponent<Rigidbody>();
        NormalScale = Body.transform.localScale;
    }

    
    // Update is called once per frame
    void Update()
    {
        if (IsGrounded)
        {
            
            if (Input.touchCount > 0) // au lieu de detecter le click j'ai fait ca au cas ou
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    // The x where the touch started is the reference for telling a hold from a
                    // swipe.
                    pos_dep_doigt = Input.GetTouch(0).position.x;
                }
                else
                { 
                    if (IsRot) //IsRot(otation) permet de faire la distinction si il va faire pivoter le joueur ou apppuyer sur le bouton
                    {
                        transform.Rotate(Vector3.up * Input.GetTouch(0).deltaPosition.x * VitesseMoove * Time.deltaTime);
                    }
                        
                }

                // Once IsRot is set it stays set until release, so the charge is dropped and
                // releasing gives no jump.
                if (Mathf.Abs(pos_dep_doigt - Input.GetTouch(0).position.x) < 70 && !IsRot)
                {
                    if (jumpPressure < maxJump)
                        jumpPressure += Time.deltaTime * 8;
                    else
                        jumpPressure = maxJump;
                }
                else
                {
                    IsRot = true;
                    jumpPressure = 0;
                }

                // The widening is the inverse square root of the squashed height; at full charge
                // the y term is NormalScale.y minus about 0.43, which must stay above 0.
                float scaleXZ = Mathf.Sqrt(1/(NormalScale.y - jumpPressure/35));
                Body.transform.localScale = new Vector3(scaleXZ, NormalScale.y - jumpPressure/20, scaleXZ); // effet de contraction
                GetComponent<BoxCollider>().size = Body.transform.localScale; // pour que la collisiion corresponde
            }
            else
            {
                IsRot = false;
                if (jumpPressure > 0)
                {
                    jumpPressure += minJump;
                    // Horizontal speed grows with the charge and vertical speed is fixed: at
                    // pressure 10 the speed is forward times 2, up 1.8, all times 3.5.
                    Rb.velocity = new Vector3((transform.TransformDirection(Vector3.forward).x * ForwardForce) * jumpPressure / 10, UpForce,
                                  (transform.TransformDirection(Vector3.forward).z * ForwardForce) * jumpPressure / 10) * JumpForce;
                    jumpPressure = 0;
                    Body.transform.localScale = NormalScale;
                    GetComponent<BoxCollider>().size = NormalScale;
                    GetComponent<AudioSource>().PlayOneShot(Jump);
                    IsGrounded = false;
                }
            }
            
        }
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Platform")
        {
            GetComponent<AudioSource>().PlayOneShot(GroundTouch);//joue le sond
        }
        // Any collision, of any tag, allows the next jump.
        IsGrounded = true;
    }

    // evite le fais de se coller sur des platformes
    private void OnCollisionExit(Collision collision)
    {
        // A small push on leaving a contact while still grounded keeps the player from sticking to
        // platform edges.
        if (IsGrounded)
        {
            Rb.AddForce(Vector3.up);
        }
    }
}

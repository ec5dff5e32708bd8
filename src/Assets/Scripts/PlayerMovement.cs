/*
 * Moves a CharacterController from keyboard input, with Control for sprint, Shift for slow walk,
 * plus jumping and gravity. Horizontal movement and vertical velocity are applied in two separate
 * Move calls each frame.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    private CharacterController controller;

    public float baseSpeed = 5f;
    public float sprintSpeed = 7f;
    public float walkSpeed = 3f;
    public float jumpForce = 8f;

    public float gravity = -9.81f;
    private Vector3 velocity;
    private bool isGrounded;

    void Start()
    {
        controller = GetComponent<CharacterController>();
        if (controller == null)
        {
            Debug.LogError("CharacterController não encontrado! Por favor, adicione um CharacterController ao GameObject do jogador.");
            enabled = false;
        }
    }

    void Update()
    {
        isGrounded = controller.isGrounded;

        if (isGrounded && velocity.y < 0)
        {
            // A small downward speed instead of zero keeps the controller pressed onto the ground
            // so isGrounded stays true.
            velocity.y = -2f;
        }

        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");

        float currentSpeed;
        // Control is checked first, so holding both Control and Shift sprints.
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            currentSpeed = sprintSpeed;
        }
        else if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            currentSpeed = walkSpeed;
        }
        else
        {
            currentSpeed = baseSpeed;
        }

        Vector3 move = transform.right * x + transform.forward * z;
        controller.Move(move * currentSpeed * Time.deltaTime);

        if (Input.GetButtonDown("Jump") && isGrounded)
        {
            // This treats jumpForce as a jump height: v = sqrt(-2 · g · h), so 8 with -9.81 gives
            // about 12.5 upward.
            velocity.y = Mathf.Sqrt(jumpForce * -2f * gravity);
        }

        velocity.y += gravity * Time.deltaTime;
        controller.Move(velocity * Time.deltaTime);
    }
}

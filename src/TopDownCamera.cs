using UnityEngine;

public class TopDownCamera : MonoBehaviour
{
    [SerializeField]
    private Transform cameraTarget;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the camera's own height and covers a deltaTime fraction of the gap each frame, so
        // it eases in and halts while timeScale is 0.
        transform.position = Vector3.Lerp(transform.position, new Vector3(cameraTarget.position.x, transform.position.y, cameraTarget.position.z), Time.deltaTime);
    }
}

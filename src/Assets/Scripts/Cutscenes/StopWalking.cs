using UnityEngine;

public class StopWalking : MonoBehaviour
{
    public Cutscene5 cut5;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnTriggerEnter(Collider other)
    {
        // Logs every collider that enters, not just the King.
        Debug.Log(other.gameObject.name);
        if (other.gameObject.name.Equals("King"))
        {
            // Only the King stops the walk. The trigger destroys itself, so StopWalking is called
            // once.
            cut5.StopWalking();
            Destroy(this.gameObject);
        }
    }
}

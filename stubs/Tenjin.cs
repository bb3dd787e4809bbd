// Stand-in for the attribution SDK (Tenjin): an instance keeps the keys it was started with.
using UnityEngine;

public abstract class BaseTenjin : MonoBehaviour
{
    public string ApiKey { get; protected set; }

    public string SharedSecret { get; protected set; }

    public abstract void Init(string apiKey);

    public abstract void Init(string apiKey, string sharedSecret);
}

public class AndroidTenjin : BaseTenjin
{
    public override void Init(string apiKey)
    {
        ApiKey = apiKey;
        Debug.Log("Tenjin started: " + apiKey);
    }

    public override void Init(string apiKey, string sharedSecret)
    {
        ApiKey = apiKey;
        SharedSecret = sharedSecret;
        Debug.Log("Tenjin started: " + apiKey);
    }
}

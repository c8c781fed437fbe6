/*
 * Each frame, publishes an accumulated effect clock and wind settings as global shader properties,
 * so every material can read them without updates of its own.
 */
using UnityEngine;

public class ShaderTimeManager : ScopedSingletonBehaviour<ShaderTimeManager>
{
    public Vector3 windDirection = Vector3.zero;
    public float amplitude = 1.1f;
    public float frequency = 0.6f;

    float effectTime;
    public float TIMER;
    private void OnDestroy()
    {
        Destroy();
    }

    void Update()
    {
        // Time.deltaTime is scaled, so the clock stops while Time.timeScale is zero. TIMER mirrors
        // it for the inspector.
        effectTime += Time.deltaTime;
        TIMER = effectTime;

        Shader.SetGlobalFloat("_EffectTime", effectTime);
        Shader.SetGlobalFloat("_Amplitude", amplitude);
        Shader.SetGlobalFloat("_Frequency", frequency);
        Shader.SetGlobalVector("_WindDirection", windDirection);
    }
}

// Long press of a button: DownButton/UpButton mark it held, and GetButton, called every fixed step,
// gives its number again after a hold delay and then at a repeat interval (0 otherwise)
public class EventButton
{
    private const float delay = 0.5f;       // Hold before the first repeat, seconds
    private const float interval = 0.1f;    // Between repeats, seconds
    private int nomButton;                  // Held button, 0 - none
    private float time;                     // Until the next repeat

    public void DownButton(int nomButton)
    {
        this.nomButton = nomButton;
        time = delay;
    }

    public void UpButton(int nomButton)
    {
        if (this.nomButton == nomButton) this.nomButton = 0;
    }

    public float GetButton(float dt)
    {
        if (nomButton == 0) return 0;
        time -= dt;
        if (time > 0) return 0;
        time += interval;
        return nomButton;
    }
}

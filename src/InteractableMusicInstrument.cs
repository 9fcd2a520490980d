using UnityEngine;

// InteractableMusicInstrument event script
//	When the instrument is weared an event is sent to the scene controller indicating the selected
//	instrument. When the instrument is releases and event is sent again indicating the instrument
//	that shouldn't be played.

public class InteractableMusicInstrument : MonoBehaviour, IWearableEvents
{
	public MusicInstruments Instrument;

    /// <summary>
    /// Tells the scene controller this instrument is now the selected one.
    /// </summary>
    public void OnWearing()
    {
        SceneController.instance.InstrumentWeared(Instrument);
    }

    public void OnReleaseFromWearing()
    {
        SceneController.instance.InstrumentReleased(Instrument);
    }
}

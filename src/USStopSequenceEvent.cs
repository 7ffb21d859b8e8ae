/*
 * When fired, stops the sequencer in clk, or logs a warning naming this event if clk is unset;
 * per-frame processing does nothing.
 */
using UnityEngine;

[USequencerFriendlyNameAttribute("stop uSequence")]
[USequencerEvent("Sequence/Stop uSequence")]
public class USStopSequenceEvent : USEventBase
{
	public USSequencer clk;
	
    public override void FireEvent()
    {		
		if(!clk)
		{
			Debug.LogWarning("No sequence for USstopSequenceEvent : "+name,this);
		}					
		if(clk)
		{
			clk.Stop();
		}
    }
    
    public override void ProcessEvent( float runningTime )
    {
    }        
}

/*
 * An item type with a nested event, PlayInstrument, for playing notes on the instrument it wraps.
 * On each event update, every number key 1 through 8 pressed that frame plays the matching note
 * name from Scale through the instrument's PlaySound. Pressing the left mouse button cancels the
 * event. The default note names run C, D, E, F, G, A, B, C2.
 */
using UnityEngine;

namespace WELVEREN{
    public class Instrument : Item {
        public class PlayInstrument : WELVERENEvent {
            Instrument myInstrument;
            public class Scale {
                public string note0 = "C";
                public string note1 = "D";
                public string note2 = "E";
                public string note3 = "F";
                public string note4 = "G";
                public string note5 = "A";
                public string note6 = "B";
                public string note7 = "C2";
            }
            public Scale scale;
            public PlayInstrument(Instrument instrument) {
                myInstrument = instrument;
            }

            public override void OnEventUpdate() {

                // The checks are independent, so several keys pressed in the same frame each play
                // their note.
                if (Input.GetKeyDown(KeyCode.Alpha1)) {
                    myInstrument.PlaySound(scale.note0);
                }

                if (Input.GetKeyDown(KeyCode.Alpha2)) {
                    myInstrument.PlaySound(scale.note1);
                }

                if (Input.GetKeyDown(KeyCode.Alpha3)) {
                    myInstrument.PlaySound(scale.note2);
                }

                if (Input.GetKeyDown(KeyCode.Alpha4)) {
                    myInstrument.PlaySound(scale.note3);
                }

                if (Input.GetKeyDown(KeyCode.Alpha5)) {
                    myInstrument.PlaySound(scale.note4);
                }

                if (Input.GetKeyDown(KeyCode.Alpha6)) {
                    myInstrument.PlaySound(scale.note5);
                }

                if (Input.GetKeyDown(KeyCode.Alpha7)) {
                    myInstrument.PlaySound(scale.note6);
                }

                if (Input.GetKeyDown(KeyCode.Alpha8)) {
                    myInstrument.PlaySound(scale.note7);
                }
            }

            public override bool EventCancelCondition() {
                // GetMouseButtonDown is true only on the frame the button goes down, so holding it
                // does not keep cancelling.
                if (Input.GetMouseButtonDown(0)) {
                    Debug.Log("This happen");
                    return true;
                }
                Debug.Log("Thisnothappen");

                return false;
            }
        }

        protected override void Awake() {
            base.Awake();
        }
    }
}

// A plain stand-in for Unity's Input System package (UnityEngine.InputSystem). Not Unity's code; see
// README.md. The start makes a CallbackContext that holds the value it reads.
namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext
        {
            readonly object value;

            public CallbackContext(object value) => this.value = value;

            public TValue ReadValue<TValue>() where TValue : struct => value is TValue typed ? typed : default;
        }
    }
}

// Stand-in for Unity's UI (UnityEngine.UI): texts, buttons and the input field. A control calls its target's
// method by name, as the editor's persistent listeners do, so a copied prefab calls its own copy.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Selectable : Component
    {
        public MonoBehaviour target;
        public string method;
        public object[] arguments;

        protected void Invoke() => target.Call(method, arguments);
    }

    public class Button : Selectable
    {
        public void Click()
        {
            if (gameObject.activeInHierarchy) Invoke();
        }
    }

    // Its change calls the target, as onValueChanged does.
    public class InputField : Selectable
    {
        string _text = "";

        public string text
        {
            get => _text;
            set
            {
                if (_text == value) return;
                _text = value;
                Invoke();
            }
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text that fades from full to zero alpha over lifetime, then destroys its object.
/// </summary>
public class MessageBlock : MonoBehaviour
{
    /// <summary>
    /// Надпись
    /// </summary>
    public Text _text;
    /// <summary>
    /// Само сообщение
    /// </summary>
    public string message;
    /// <summary>
    /// Время жизни
    /// </summary>
    public float lifetime;
    /// <summary>
    /// Alpha is PingPong(1 - curTime / lifetime, 1). With lifetime 2, alpha is 0.75 at 0.5 s and 0
    /// at 2 s. lifetime must be above zero.
    /// </summary>
    float curTime;
    /// <summary>
    /// Цвет
    /// </summary>
    Color clearColor;

    // Use this for initialization
    void Start()
    {
        // запоминаем цвет надписи
        clearColor = _text.color;
        // прозрачность на ноль
        clearColor.a = 0;
        // устанавливаем начальный текст
        _text.text = message;
    }

    /// <summary>
    /// Обновляем каждый LateUpdate
    /// </summary>
    void LateUpdate()
    {
        // вычисляем новое значение альфа
        clearColor.a = Mathf.PingPong(1 - curTime / lifetime, 1);
        // присваиваем надписи цвет т.е. меняется прозрачность в ноль
        _text.color = clearColor;
        // прибавляем время для того что если сообщение надоест то уничтожить
        curTime += Time.deltaTime;
        // если эта исчезла то уничтожаем объект чтобы память не засорять
        if (curTime > lifetime)
            Destroy(gameObject);
    }
}

using UnityEngine;
using UnityEngine.UI;

// One reward slot: an icon with its amount or label below. Piece rewards show the piece frame.
public class UIItemPack : MonoBehaviour
{
    public Image m_ImageIcon;
    public Text m_LabelAmount;
    public GameObject m_PieceFrame;

    public void Setup(Sprite icon, string amount, Color color)
    {
        Setup(icon, amount);
        m_LabelAmount.color = color;
    }

    public void Setup(Sprite icon, string amount)
    {
        m_ImageIcon.gameObject.SetActive(true);
        m_ImageIcon.sprite = icon;
        m_ImageIcon.SetNativeSize();
        m_LabelAmount.text = amount;
        m_PieceFrame.SetActive(false);
    }

    // A slot with only a text line, such as a VIP benefit.
    public void Setup(string description)
    {
        m_ImageIcon.gameObject.SetActive(false);
        m_PieceFrame.SetActive(false);
        m_LabelAmount.text = description;
    }

    public void SetupPiece(Sprite pieceIcon, string amount)
    {
        Setup(pieceIcon, amount);
        m_PieceFrame.SetActive(true);
    }

    public void SetScaleImage(Vector3 scale)
    {
        m_ImageIcon.transform.localScale = scale;
    }

    public void SetImagePivot(Vector2 pivot)
    {
        m_ImageIcon.rectTransform.pivot = pivot;
    }
}

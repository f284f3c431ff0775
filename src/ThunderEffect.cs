/*
 * Draws a lightning bolt between two endpoint objects. Every frame, the LineRenderer's two
 * positions follow the endpoints, and every 0.05 s the material switches to a different one of the
 * first three sprites' textures. Setup places the endpoints, centres, rotates and scales a
 * separate line object along the segment, picks a random starting sprite and sets the sorting
 * layer. Start calls Setup with the endpoints' current positions.
 */
using UnityEngine;

public class ThunderEffect : MonoBehaviour
{
    Vector3 m_StartPos;
    Vector3 m_EndPos;

    public GameObject m_StartObject;
    public GameObject m_EndObject;
    public GameObject m_LineObject;

    public LineRenderer m_LineRenderer;
    public Sprite[] m_SpriteList;

    private float m_Timer = 0;
    private int currentIndex;

    private void Start()
    {
        Setup(m_StartObject.transform.position, m_EndObject.transform.position);
    }

    void Update()
    {
        m_Timer -= Time.deltaTime;

        m_LineRenderer.SetPosition(0, m_StartObject.transform.position);
        m_LineRenderer.SetPosition(1, m_EndObject.transform.position);

        if (m_Timer <= 0)
        {
            m_Timer = 0.05f;

            // Adding 1 or 2 and wrapping past 2 always lands on a different index from 0 to 2. For
            // example, index 2 plus 2 gives 4, which wraps to 1. m_SpriteList needs at least three
            // entries.
            currentIndex = Random.Range(1, 3) + currentIndex;
            if (currentIndex > 2)
                currentIndex -= 3;

            m_LineRenderer.material.SetTexture("_MainTex", m_SpriteList[currentIndex].texture);
        }

    }

    public void SetOrderLayer(string layerName, int z)
    {
        m_LineRenderer.sortingLayerName = layerName;
        m_LineRenderer.sortingOrder = z;
    }

    public void Setup(Vector3 start, Vector3 end)
    {
        m_StartObject.transform.position = start;
        m_EndObject.transform.position = end;
        m_LineObject.transform.position = (start + end) / 2;

        Vector3 diff = end - start;
        // Vector2.Angle is unsigned, 0 to 180. The cross product's z equals -diff.x, so leftward
        // segments become 360 - angle. A segment pointing left gives 270 and a rotation of -180;
        // one pointing right gives 90 and a rotation of 0.
        float angle = Vector2.Angle(Vector2.up, new Vector2(diff.x, diff.y));
        if (Vector3.Cross(Vector2.up, new Vector2(diff.x, diff.y)).z > 0)
            angle = 360 - angle;

        m_LineObject.transform.rotation = Quaternion.Euler(0, 0, 90 - angle);
        float lineLength = diff.magnitude;
        // A segment of length 7 gives an x scale of 2.
        m_LineObject.transform.localScale = new Vector3(lineLength * 100 / 350, 1, 1);


        m_Timer = 0.05f;

        currentIndex = Random.Range(0, 3);
        m_LineRenderer.material.SetTexture("_MainTex", m_SpriteList[currentIndex].texture);

        // These values replace anything set earlier through SetOrderLayer.
        m_LineRenderer.sortingLayerName = "Effect";
        m_LineRenderer.sortingOrder = 5;
    }

    public void ShowStartPoint(bool isActive)
    {
        m_StartObject.SetActive(isActive);
    }

    public void ShowEndPoint(bool isActive)
    {
        m_EndObject.SetActive(isActive);
    }
}

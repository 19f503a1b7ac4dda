/*
 * Animates a hole shader on a UI image. Start passes the rect's aspect ratio, the hole center and
 * a size factor to the material. Update then drives _AnimTime from 0 toward m_MinSize over m_Time
 * seconds and finally shows the swipe arrow.
 */
using UnityEngine;

public class HoleAnim : MonoBehaviour
{
	[SerializeField]
	private float m_MinSize;

	private Vector2 m_TextureSize = new Vector2();
	[SerializeField]
	private float m_Time;
	private float timer;

	[SerializeField]
	private UnityEngine.UI.Image image;
	[SerializeField]
	private RectTransform rect;
	[SerializeField]
	private GameObject arrow;
	[SerializeField]
	private Vector2 m_Center = Vector2.zero;

	private float m_Size = 1;
	// Use this for initialization
	void Start()
	{
		timer = 0;
		// サイズを計算
		if (rect.sizeDelta.x > rect.sizeDelta.y)
		{
			// The longer side becomes 1: a 1080 by 1920 rect gives 0.5625 by 1.
			m_TextureSize.x = 1;
			m_TextureSize.y = rect.sizeDelta.y / rect.sizeDelta.x;
		}
		else if (rect.sizeDelta.x < rect.sizeDelta.y)
		{
			m_TextureSize.x = rect.sizeDelta.x / rect.sizeDelta.y;
			m_TextureSize.y = 1;
		}
		else
		{
			m_TextureSize.x = 1;
			m_TextureSize.y = 1;
		}

		// 中心位置から画面端までの長さ(小さいほう)
		float len = 0;
		if (m_Center.x > m_Center.y)
		{
			len = m_Center.y;
		}
		else
		{
			len = m_Center.x;
		}

		// 中心位置から画面端までの長さが0より大きければ(ゼロ除算対策)
		if (len > 0)
		{
			// The smaller center coordinate sets the factor: center (0.25, 0.4) gives 0.5 / 0.25 =
			// 2.
			m_Size = 0.5f / len;
		}
		else
		{
			m_Size = 1;
		}

		// マテリアルに値をセット
		image.material.SetFloat("_Size", m_Size);
		image.material.SetVector("_Center", m_Center);
		image.material.SetVector("_TextureSize", m_TextureSize);
		image.material.SetFloat("_AnimTime", 0);
	}
	void Update()
	{
		// アニメーション
		if (timer < m_Time)
		{
			timer += Time.deltaTime; // Time.deltaTimeは、前フレームからの差分時間
			if (timer > m_Time)
			{
				timer = m_Time;
			}

			// Progress is capped at m_MinSize: with m_Time 2 and m_MinSize 0.8, _AnimTime stops at
			// 0.8 after 1.6 seconds while the timer runs on to 2.
			float time = timer / m_Time;
			if (time <= m_MinSize)  // 指定したアニメーション時間よりアニメーション時間が小さかったら
			{
				// マテリアルにアニメーション時間をセット
				image.material.SetFloat("_AnimTime", time);
			}
			else // 指定したアニメーション時間よりアニメーション時間が大きかったら
			{
				// 完全に抜き取ってたら
				time = m_MinSize;
				// マテリアルにアニメーション時間をセット
				image.material.SetFloat("_AnimTime", time);
			}

			// アニメーションが終わったら
			if (timer >= m_Time)
			{
				// スワイプ用の指印を表示
				arrow.SetActive(true);
			}
		}
	}
}

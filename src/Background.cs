public class Background :  SpriteBase
{
	void Start ()
	{
		if (GameData.isHD)
		{
			// Only a material named "background" has an HD variant. Any other material keeps the
			// 320x480 setup even on HD devices.
			if (gameObject.renderer.sharedMaterial.name == "background")
			{
				gameObject.renderer.sharedMaterial = (UnityEngine.Material) UnityEngine.Resources.Load ("Materials/background@x2", typeof(UnityEngine.Material));
				gameObject.transform.localScale    = new UnityEngine.Vector3 (0.33f, 1, 0.47f);
				
				width  = 1024;
				height = 1024;
				
				Init (new UnityEngine.Vector2 (0, 0), this.gameObject, width, height);
			}
			else
			{
				Begin ();
			}
		}
		else 
		{
			Begin ();
		}
	}

	
	/// <summary>
	/// Standard-resolution setup, also the fallback from Start.
	/// </summary>
	public void Begin ()
	{
		width = 320;
		height = 480;
		
		Init (new UnityEngine.Vector2 (0, 0),
			  this.gameObject,
			  width,
			  height);
	}
	
	public void Show (UnityEngine.Vector3 a_position)
	{
		gameObject.active = true;
		gameObject.transform.position = a_position;
	}
	
	public override void Hide ()
	{
		gameObject.active = false;
	}
	
	public void Destroy ()
	{
		UnityEngine.Object.Destroy (gameObject);
	}
}

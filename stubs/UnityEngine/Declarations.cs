// Stand-in for Unity's engine classes: the declarations that several stand-in files share.
// Each class's members are in the file named after its area (Physics.cs, Animation.cs, ...).
namespace UnityEngine
{
	public partial class Collider : Component { }
	public partial class SphereCollider : Collider { }
	public partial class CapsuleCollider : Collider { }
	public partial class BoxCollider : Collider { }
	public partial class Rigidbody : Component { }
	public partial class Camera : Behaviour { }
	public partial class Light : Behaviour { }
	public partial class Renderer : Component { }
	public partial class MeshRenderer : Renderer { }
	public partial class SkinnedMeshRenderer : Renderer { }
	public partial class TrailRenderer : Renderer { }
	public partial class MeshFilter : Component { }
	public partial class ParticleSystem : Component { }
	public partial class AudioSource : Behaviour { }
	public partial class Animation : Behaviour { }
	public partial class Animator : Behaviour { }
	public partial class NavMeshAgent : Behaviour { }
	public partial class Material : Object { }
	public partial class Shader : Object { }
	public partial class Texture : Object { }
	public partial class Texture2D : Texture { }
	public partial class Sprite : Object { }
	public partial class Mesh : Object { }
	public partial class Font : Object { }
	public partial class AudioClip : Object { }
	public partial class AnimationClip : Object { }
	public partial class TextAsset : Object { }
}

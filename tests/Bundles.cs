/// <summary>The test bundles: the objects, sounds, materials and sprites the presentation controllers and their behaviours look up, by name.</summary>
public static class Bundles {

	// What every Santa Claus stop holds: Santa with his markers, the star, and the globe with the city's point.
	private const string SANTA = @"
{0}/Santa_Character SantaClausBehaviour
{0}/Santa_Character/Body Animator SkinnedMeshRenderer
{0}/InitPosSanta
{0}/FinalPosSanta
{0}/Shine ShineBehaviour MeshRenderer
{0}/FinalPosShine
{0}/Earth EarthBehaviour
{0}/Earth/{1} Image CanvasGroup
";

	public static string Santa(string root, string city, string more) => root + " MeshRenderer\n" + string.Format(SANTA, root, city) + more;

	public static readonly string PIRINEOS = Santa("PirineosAR", "Pirineos", @"
PirineosAR/AllGifts MeshRenderer
PirineosAR/ImagesBackground
PirineosAR/ImagePosInit
PirineosAR/ImagePosFinal
PirineosAR/LogoMitevia MeshRenderer
PirineosAR/Snow ParticleSystem
PirineosAR/Canvas Canvas");

	public static readonly string BRUSELAS = Santa("BruselasAR", "Bruselas", @"
BruselasAR/flag_med
BruselasAR/flag_med/Cloth SkinnedMeshRenderer
BruselasAR/Atomium MeshRenderer
BruselasAR/MannekenPis MeshRenderer
BruselasAR/ImagesBackground Image CanvasGroup");
}

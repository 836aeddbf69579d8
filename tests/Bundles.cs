/// <summary>The test bundles: the objects, sounds, materials and sprites the presentation controllers and their behaviours look up, by name.</summary>
public static class Bundles {

	// What every Santa Claus stop holds: Santa with his markers, the star, and the globe with the city's point.
	private const string SANTA = @"
{0}/Santa_Character SantaClausBehaviour
{0}/Santa_Character/Body Animator SkinnedMeshRenderer SantaClausEvents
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

	public static readonly string LAPONIA = Santa("LaponiaAR", "Laponia", @"
LaponiaAR/ChristmasIsComing Image
LaponiaAR/SantaConfig SantaClausConfig");

	public static readonly string PRAGA = Santa("PragaAR", "Praga", @"
PragaAR/ImagesBackground Image CanvasGroup
PragaAR/StreetCar MeshRenderer
PragaAR/InitPosStreetCar
PragaAR/FirstPosStreetCar
PragaAR/FinalPosStreetCar
PragaAR/DizzyEffect ParticleSystem");

	public static readonly string TOULOUSE = Santa("ToulouseAR", "Toulouse", @"
ToulouseAR/ImagesBackground Image CanvasGroup
ToulouseAR/Envelope EnvelopesBehaviour
ToulouseAR/Envelope/0
ToulouseAR/Envelope/1
ToulouseAR/Envelope/2");

	public static readonly string GREETING = @"
SantaClausAR MeshRenderer
SantaClausAR/Santa_Character SantaClausBehaviour
SantaClausAR/Santa_Character/Body Animator SkinnedMeshRenderer
SantaClausAR/InitPosSanta
SantaClausAR/FinalPosSanta
SantaClausAR/Shine ShineBehaviour MeshRenderer
SantaClausAR/FinalPosShine
SantaClausAR/SnowPS ParticleSystem
SantaClausAR/Sleigh MeshRenderer
SantaClausAR/BookDummy
SantaClausAR/BookDummy/Book MegaBookBuilder";
}

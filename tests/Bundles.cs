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

	/// <summary>
	/// Builds one Santa stop's object list: the root with a MeshRenderer, the SANTA block with {0}
	/// set to the root and {1} to the city, then the stop's own lines. Each line names an object by
	/// its path, followed by the components it carries. For example, Santa("LaponiaAR", "Laponia",
	/// more) yields "LaponiaAR/Santa_Character SantaClausBehaviour" and "LaponiaAR/Earth/Laponia
	/// Image CanvasGroup", which the tests later find by path.
	/// </summary>
	private static string Santa(string root, string city, string more) => root + " MeshRenderer\n" + string.Format(SANTA, root, city) + more;

	/// <summary>
	/// Opened with key 3_4. Its AllGifts, ImagesBackground and Snow are read by the Pirineos test
	/// and the stop-during-the-walk test.
	/// </summary>
	public static readonly string PIRINEOS = Santa("PirineosAR", "Pirineos", @"
PirineosAR/AllGifts MeshRenderer
PirineosAR/ImagesBackground
PirineosAR/ImagePosInit
PirineosAR/ImagePosFinal
PirineosAR/LogoMitevia MeshRenderer
PirineosAR/Snow ParticleSystem
PirineosAR/Canvas Canvas");

	/// <summary>
	/// Opened with key 3_2. The flag's Cloth renderer, Atomium and MannekenPis are the objects
	/// whose state and scale the Bruselas test checks.
	/// </summary>
	public static readonly string BRUSELAS = Santa("BruselasAR", "Bruselas", @"
BruselasAR/flag_med
BruselasAR/flag_med/Cloth SkinnedMeshRenderer
BruselasAR/Atomium MeshRenderer
BruselasAR/MannekenPis MeshRenderer
BruselasAR/ImagesBackground Image CanvasGroup");

	/// <summary>
	/// Opened with key 3_0. SantaConfig holds the sacksDropped count, and ChristmasIsComing's fill
	/// is what the Laponia test waits on.
	/// </summary>
	public static readonly string LAPONIA = Santa("LaponiaAR", "Laponia", @"
LaponiaAR/ChristmasIsComing Image
LaponiaAR/SantaConfig SantaClausConfig");

	/// <summary>
	/// Opened with key 3_1. The tram is moved between its three markers, and DizzyEffect must exist
	/// once the photos have shown.
	/// </summary>
	public static readonly string PRAGA = Santa("PragaAR", "Praga", @"
PragaAR/ImagesBackground Image CanvasGroup
PragaAR/StreetCar MeshRenderer
PragaAR/InitPosStreetCar
PragaAR/FirstPosStreetCar
PragaAR/FinalPosStreetCar
PragaAR/DizzyEffect ParticleSystem");

	/// <summary>
	/// Opened with key 3_3. The envelope's three children 0, 1 and 2 are the cards whose rotations
	/// are checked.
	/// </summary>
	public static readonly string TOULOUSE = Santa("ToulouseAR", "Toulouse", @"
ToulouseAR/ImagesBackground Image CanvasGroup
ToulouseAR/Envelope EnvelopesBehaviour
ToulouseAR/Envelope/0
ToulouseAR/Envelope/1
ToulouseAR/Envelope/2");

	/// <summary>
	/// The greeting, opened with key 2, is written out in full rather than built by Santa(). It has
	/// no globe, and Body carries no SantaClausEvents. It adds the sleigh, the snow and the book.
	/// </summary>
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

/// <summary>The Wise Men stops' bundles.</summary>
public static class WiseMenBundles {

	// The three camels, each with the points of its walk, and the globe with the city's point.
	private const string CAMELS = @"
{0}/Camel_0 CamelBehaviour Animator MeshRenderer
{0}/Camel_0_PosList
{0}/Camel_0_PosList/P0
{0}/Camel_0_PosList/P1
{0}/Camel_1 CamelBehaviour Animator MeshRenderer
{0}/Camel_1_PosList
{0}/Camel_1_PosList/P0
{0}/Camel_2 CamelBehaviour Animator MeshRenderer
{0}/Camel_2_PosList
{0}/Camel_2_PosList/P0";

	/// <summary>
	/// Like CAMELS and IMAGES, this block begins with a line break, so Stop can join the blocks
	/// with no separator.
	/// </summary>
	private const string EARTH = @"
{0}/Earth EarthBehaviour
{0}/Earth/{1} Image CanvasGroup";

	/// <summary>
	/// The image canvas with two image slots, 0 and 1, under Images.
	/// </summary>
	private const string IMAGES = @"
{0}/ImageCanvas
{0}/ImageCanvas/Images ImagesCanvas CanvasGroup
{0}/ImageCanvas/Images/0 Image
{0}/ImageCanvas/Images/1 Image";

	/// <summary>
	/// Builds a Wise Men stop: the root line, the globe with the city's point, the three camels
	/// when camels is true, the image canvas when images is true, then the extra lines. For
	/// example, ATENAS gets the globe and images but no camels.
	/// </summary>
	private static string Stop(string root, string city, bool camels, bool images, string more) =>
		root + " MeshRenderer" + string.Format(EARTH, root, city) + (camels ? string.Format(CAMELS, root) : "") + (images ? string.Format(IMAGES, root) : "") + more;

	/// <summary>
	/// Camels, no image canvas.
	/// </summary>
	public static readonly string ORIENTE = Stop("OrienteAR", "Oriente", true, false, @"
OrienteAR/LogoMitevia MeshRenderer
OrienteAR/Portal_04
OrienteAR/Portal_04/Sparks ParticleSystem");

	/// <summary>
	/// Both camels and the image canvas.
	/// </summary>
	public static readonly string ESTAMBUL = Stop("EstambulAR", "Estambul", true, true, @"
EstambulAR/LogoMitevia MeshRenderer
EstambulAR/Portal_04
EstambulAR/Portal_04/Sparks ParticleSystem");

	/// <summary>
	/// Image canvas without camels.
	/// </summary>
	public static readonly string ATENAS = Stop("AtenasAR", "Atenas", false, true, @"
AtenasAR/LogoMitevia MeshRenderer
AtenasAR/Particles_Portal
AtenasAR/Particles_Portal/Sparks ParticleSystem");

	/// <summary>
	/// Image canvas without camels; adds the senator with its handler and animator.
	/// </summary>
	public static readonly string ROMA = Stop("RomaAR", "Roma", false, true, @"
RomaAR/Coliseum MeshRenderer
RomaAR/Senator SenatorHandler Animator SkinnedMeshRenderer
RomaAR/SenatorInfo
RomaAR/CenterGifts MeshRenderer
RomaAR/Particles_Portal
RomaAR/Particles_Portal/Sparks ParticleSystem");

	/// <summary>
	/// Camels, no image canvas; adds the Eiffel Tower, the heart image and a background image.
	/// </summary>
	public static readonly string PARIS = Stop("ParisAR", "Paris", true, false, @"
ParisAR/ImagesBackground Image CanvasGroup
ParisAR/EiffelTower MeshRenderer
ParisAR/Heart Image
ParisAR/Portal_04
ParisAR/Portal_04/Sparks ParticleSystem");

	/// <summary>
	/// Shares the PirineosAR root with Bundles.PIRINEOS but lists different objects: wood, fire and
	/// a greeting image.
	/// </summary>
	public static readonly string PIRINEOS = Stop("PirineosAR", "Pirineos", true, false, @"
PirineosAR/Wood MeshRenderer
PirineosAR/Fire ParticleSystem
PirineosAR/FelizNavidad Image
PirineosAR/Particles_Portal
PirineosAR/Particles_Portal/Sparks ParticleSystem");
}

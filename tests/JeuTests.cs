/*
 * Drives the game through the scene example/ builds, advancing it only with Scene.Frame at a fixed
 * step and reading results back through the Engine's fields, named objects and the console. xUnit
 * makes a new instance per test, so the constructor reloads the scene, seeds Engine.rand with 1 so
 * its random sequence repeats, and runs one empty frame. Because the scene and Input are static,
 * the assembly attribute runs the tests one at a time. Input uses the same words Main reads from
 * the console: key names, "wheel N", "right X Y" and "left X Y".
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// la scene est un seul monde: les tests passent un a un
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Chaque job du jeu, dans la scene que charge example/, par la trame du moteur
public class JeuTests
{
	/// <summary>
	/// 1/64 is exact in binary, so sums like -80 + 15 * trame compare exactly, and the HUD can read
	/// 64 frames and 15.625 ms.
	/// </summary>
	const float trame = 1 / 64f;
	readonly Engine engine = Program.ChargerScene();

	public JeuTests()
	{
		engine.rand = new System.Random(1);
		// Scripts already in the scene start in this frame. Scripts added during it start in the
		// next one.
		Trames("");
	}

	static void Trames(string entree, int nombre = 1)
	{
		for (int i = 0; i < nombre; i++)
			Scene.Frame(trame, entree);
	}

	static Transform Objet(string nom) => GameObject.Find(nom).transform;

	static Agent Boid(string nom) => (Agent)GameObject.Find(nom).GetComponent(typeof(Agent));

	[Fact]
	public void Demarrage()
	{
		Assert.Equal("Agent1", engine.lesAgents.Keys[0]);
		Assert.Equal(10, engine.lesAgents.Count);
		Assert.True(engine.lesTokens.Count >= 10);
		Assert.Equal(new Vector3(-79.5f, 0, 0), Objet("MurDroit").position);
		Assert.Equal(new Vector3(79.5f, 0, 0), Objet("MurGauche").position);
		Assert.Equal(new Vector3(0, 44.5f, 0), Objet("MurHaut").position);
		Assert.Equal(new Vector3(0, -44.5f, 0), Objet("MurBas").position);
		Assert.Equal(45, engine.CameraOrtho1.orthographicSize);
		Assert.Equal(new Vector3(10, 10, 10), Objet("ChampForce").localScale);
		Assert.Equal("10 Agents", engine.nbAgentsText.text);
	}

	[Fact]
	public void Flocking()
	{
		Vector3[] avant = engine.lesAgents.Values.Select(a => a.transform.position).ToArray();
		Trames("", 30);
		// Zip pairs each agent with its position from before the 30 frames. The test fails if any
		// agent is still where it was.
		Assert.DoesNotContain(engine.lesAgents.Values.Zip(avant), a => a.First.transform.position.Equals(a.Second));
		foreach (GameObject a in engine.lesAgents.Values)
		{
			Agent boid = (Agent)a.GetComponent(typeof(Agent));
			Assert.True(boid.directionVoulue.magnitude <= engine.vitesseMax + 1e-5f);
			// The sphere's size follows Sin(argumentSin) + 1, kept at 0.3 or more, checked to five
			// decimals.
			Assert.Equal(Math.Max(Mathf.Sin(boid.argumentSin) + 1, 0.3f), a.transform.localScale.x, 5);
		}

		Agent agent2 = Boid("Agent2");
		// Half a unit from MurGauche at x 79.5. After one frame the desired direction must point
		// toward -x and the collision count must rise.
		agent2.transform.position = new Vector3(79, 0, 0);
		agent2.directionVoulue = new Vector3(0, 0, 0);
		int collisions = engine.nbCollisions;
		Trames("");
		Assert.True(agent2.directionVoulue.x < -0.9f);
		Assert.True(engine.nbCollisions > collisions);
	}

	[Theory]
	[InlineData(-79, 0, 1, 0)]
	[InlineData(0, 44, 0, -1)]
	[InlineData(0, -44, 0, 1)]
	public void LeMurRepousseDeChaqueCote(float x, float y, float versX, float versY)
	{
		Agent agent2 = Boid("Agent2");
		agent2.transform.position = new Vector3(x, y, 0);
		agent2.directionVoulue = new Vector3(0, 0, 0);
		Trames("");
		// Dot product with the expected push. From (-79, 0) the push must be toward (1, 0), so
		// directionVoulue.x must exceed 0.9.
		Assert.True(agent2.directionVoulue.x * versX + agent2.directionVoulue.y * versY > 0.9f);
	}

	[Fact]
	public void LaVitesseLimiteeGardeSaDirection()
	{
		Trames(""); // Agent2 demarre a la deuxieme trame
		Agent agent2 = Boid("Agent2");
		agent2.transform.position = new Vector3(30, 20, 0);
		agent2.directionVoulue = new Vector3(30, 40, 0);
		Trames("");
		// (30, 40) has length 50, so a limit that keeps the direction gives 30/50 = 0.6 and 40/50
		// = 0.8.
		Assert.Equal(engine.vitesseMax, agent2.directionVoulue.magnitude, 3);
		Assert.Equal(0.6f, agent2.directionVoulue.x, 2);
		Assert.Equal(0.8f, agent2.directionVoulue.y, 2);
	}

	[Fact]
	public void CollisionsEtSon()
	{
		TextWriter console = Console.Out;
		var sortie = new StringWriter();
		// Captures what AudioSource.Play writes. The original writer is put back after the last
		// frame.
		Console.SetOut(sortie);
		int collisions = engine.nbCollisions;
		Rapprocher("", 1);
		Assert.True(engine.nbCollisions >= collisions + 2);
		Rapprocher("", 39);
		Rapprocher("3", 31);
		Console.SetOut(console);
		// Exactly two sounds over all 71 frames: the first heard at volume 1, the second after "3"
		// has switched to the third camera.
		Assert.Equal(new[] { "Agent1: AudioSource.Play, volume 1", "Agent1: AudioSource.Play, volume 0.5" },
			sortie.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
	}

	// Agent1 et Agent2 a 0.5 l'un de l'autre, a chaque trame
	static void Rapprocher(string entree, int nombre)
	{
		for (int i = 0; i < nombre; i++)
		{
			Objet("Agent1").position = new Vector3(30, 0, 0);
			Objet("Agent2").position = new Vector3(30.5f, 0, 0);
			Trames(entree);
		}
	}

	[Fact]
	public void Jetons()
	{
		GameObject touche = engine.lesTokens.Values[0], horsDePortee = engine.lesTokens.Values[1];
		Objet("Agent2").position = touche.transform.position;
		// The agent on the first token removes it, while 1.5 units from the second token is too
		// far to take it.
		Objet("Agent3").position = horsDePortee.transform.position + new Vector3(1.5f, 0, 0);
		Trames("");
		Assert.DoesNotContain(touche, engine.lesTokens.Values);
		Assert.Null(GameObject.Find(touche.name));
		Assert.Same(horsDePortee, GameObject.Find(horsDePortee.name));
	}

	[Fact]
	public void Cameras()
	{
		Behaviour[] vues = { engine.CameraOrtho1, engine.CameraPerspective2, engine.CameraPremierePersonne3, engine.CameraTroisiemePersonne4,
			engine.ListenerCamera1, engine.ListenerCamera2, engine.ListenerCamera3, engine.ListenerCamera4 };
		Trames("3");
		// Four cameras, then their four listeners: a number key enables only that camera and its
		// listener.
		Assert.Equal(new[] { false, false, true, false, false, false, true, false }, vues.Select(v => v.enabled));
		Trames("1");
		Assert.Equal(new[] { true, false, false, false, true, false, false, false }, vues.Select(v => v.enabled));
	}

	[Fact]
	public void AjoutDAgents()
	{
		Trames("d");
		Assert.Equal(11, engine.lesAgents.Count);
		// The screen centre (800, 450) is the world origin, where the agent added by "d" is
		// placed.
		Trames("right 800 450");
		Assert.Equal(new Vector3(0, 0, 0), engine.lesAgents["Agent" + engine.idAgent].transform.position);
		Trames("right 5 5");
		Trames("2");
		Trames("right 800 450");
		Assert.Equal(12, engine.lesAgents.Count);
	}

	[Fact]
	public void RetraitDAgents()
	{
		string dernier = engine.lesAgents.Keys.Last();
		Trames("s");
		Assert.DoesNotContain(dernier, engine.lesAgents.Keys);
		Assert.Null(GameObject.Find(dernier));
		Trames("s", 9);
		Assert.Equal(5, engine.lesAgents.Count);

		// le point (x, y) du monde est au pixel (800 + 10x, 450 + 10y)
		string cible = engine.lesAgents.Keys[1];
		Objet(cible).position = new Vector3(20, 10, 0);
		// With 5 agents left, the click removes cible. The click on Agent1 does not remove it, so
		// four remain.
		Trames("left 1000 550");
		Objet("Agent1").position = new Vector3(-20, -10, 0);
		Trames("left 600 350");
		Assert.Null(GameObject.Find(cible));
		Assert.Equal(new[] { "Agent1", "Agent2", "Agent3", "Agent4" }, engine.lesAgents.Keys);

		// Agent1 seul: ni centre de masse ni direction moyenne des autres
		foreach (string autre in new[] { "Agent2", "Agent3", "Agent4" })
		{
			Objet(autre).position = new Vector3(20, 10, 0);
			Trames("left 1000 550");
		}
		// Agent1, now alone, must keep a real position with no neighbours to average over.
		Trames("", 2);
		Assert.Equal(new[] { "Agent1" }, engine.lesAgents.Keys);
		Assert.False(float.IsNaN(Objet("Agent1").position.x));
	}

	[Fact]
	public void HUD()
	{
		GUIText[] textes = { engine.nbAgentsText, engine.nbCollisionsText, engine.nbFPSText, engine.msTrameText };
		Trames("", 32);
		// Thirty-two frames of 1/64 s: 64 per second, and 1000 / 64 = 15.625 ms each.
		Assert.Equal("64 Trame/seconde", engine.nbFPSText.text);
		Assert.Equal("15.625 ms/Trame", engine.msTrameText.text);
		Trames("h");
		Trames("");
		Assert.All(textes, t => Assert.Equal("", t.text));
		Trames("h");
		Trames("");
		Assert.Equal("10 Agents", engine.nbAgentsText.text);
	}

	[Fact]
	public void CameraPerspective()
	{
		Transform camera = Objet("CameraPerspective2");
		Trames("q");
		// "q" moves 15 units a second along z, and "wheel 1" then adds 45 * trame more.
		Assert.Equal(-80 + 15 * trame, camera.position.z);
		Trames("wheel 1");
		Assert.Equal(-80 + 60 * trame, camera.position.z);
		Trames("w");
		Assert.Equal(25 * trame, camera.eulerAngles.z);
		camera.position = new Vector3(0, 0, -1.1f);
		Trames("q");
		// The camera stays at z -1.1 with "q" and at -99.9 with "a", which bounds its travel on
		// that axis.
		Assert.Equal(-1.1f, camera.position.z);
		camera.position = new Vector3(0, 0, -99.9f);
		Trames("a");
		Assert.Equal(-99.9f, camera.position.z);
	}
}

// The game's start: does the host's part that Unity plays (the scene, the frames, the input, the screen as text).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;

public class Program
{
	// la scene, construite comme les scripts la cherchent
	public static Engine ChargerScene()
	{
		// Clears the previous scene's objects and scripts, so each call (one per test instance)
		// builds a world of its own.
		Scene.New();
		Engine engine = new GameObject("Engine").AddComponent<Engine>();
		engine.Agent1 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		engine.Agent1.name = "Agent1";
		engine.Agent1.AddComponent<Agent>();
		engine.Agent1.AddComponent<AudioSource>();
		engine.nbAgentsText = creerTexte("nbAgentsText");
		engine.nbCollisionsText = creerTexte("nbCollisionsText");
		engine.nbFPSText = creerTexte("nbFPSText");
		engine.msTrameText = creerTexte("msTrameText");
		engine.balleTexture = new Texture();
		engine.tokenTexture = new Texture();
		foreach (string mur in new[] { "MurDroit", "MurGauche", "MurHaut", "MurBas" })
			GameObject.CreatePrimitive(PrimitiveType.Cube).name = mur;
		// Each camera gets its own AudioListener. Only the first is orthographic, and that is the
		// camera Scene.Click projects a left click through.
		creerCamera("CameraOrtho1", -10).orthographic = true;
		creerCamera("CameraPerspective2", -80).gameObject.AddComponent<CamPerspective>();
		creerCamera("CameraPremierePersonne3", -1);
		creerCamera("CameraTroisiemePersonne4", -5);
		return engine;
	}

	static GUIText creerTexte(string nom) => new GameObject(nom).AddComponent<GUIText>();

	static Camera creerCamera(string nom, float z)
	{
		GameObject camera = new GameObject(nom);
		camera.transform.position = new Vector3(0, 0, z);
		camera.AddComponent<AudioListener>();
		return camera.AddComponent<Camera>();
	}

	// 60 trames par seconde; chaque ligne lue est l'entree de la trame suivante
	public static void Main()
	{
		Engine engine = ChargerScene();
		var lignes = new BlockingCollection<string>();
		// Console input is read on a background thread so the frame loop never waits for it.
		// CompleteAdding at end of input lets the loop stop once every queued line has been taken.
		new Thread(() =>
		{
			for (string ligne; (ligne = Console.ReadLine()) != null;)
				lignes.Add(ligne);
			lignes.CompleteAdding();
		}) { IsBackground = true }.Start();

		var chrono = Stopwatch.StartNew();
		string ecran = null;
		while (!lignes.IsCompleted)
		{
			// Sleeps whatever is left of 1/60 s, then passes the whole measured time as the frame
			// length. If the previous frame's work took 5 ms, it sleeps about 11.7 ms and passes
			// about 0.0167 s.
			TimeSpan reste = TimeSpan.FromSeconds(1 / 60.0) - chrono.Elapsed;
			if (reste > TimeSpan.Zero)
				Thread.Sleep(reste);
			float trame = (float)chrono.Elapsed.TotalSeconds;
			chrono.Restart();
			// Takes at most one line per frame: lines that arrive faster wait for later frames,
			// and a frame with no line gets empty input.
			lignes.TryTake(out string entree);
			Scene.Frame(trame, entree ?? "");

			// The screen line shows the first enabled camera and the four HUD texts. It is written
			// only when it differs from the last one written.
			Camera active = GameObject.FindObjectsOfType(typeof(Camera)).Cast<Camera>().First(c => c.enabled);
			string ligneEcran = string.Join(" | ", active.name, engine.nbAgentsText.text, engine.nbCollisionsText.text, engine.nbFPSText.text, engine.msTrameText.text);
			if (ligneEcran != ecran)
				Console.WriteLine(ecran = ligneEcran);
		}

		// Once input ends, lists every object still in the scene, adding its renderer colour and
		// camera state where it has them.
		foreach (GameObject objet in GameObject.FindObjectsOfType(typeof(GameObject)))
		{
			Camera camera = (Camera)objet.GetComponent(typeof(Camera));
			Console.WriteLine($"{objet.name} {objet.transform.position} {objet.transform.localScale} {objet.transform.eulerAngles}"
				+ (objet.renderer != null ? " " + objet.renderer.material.color : "")
				+ (camera != null ? " enabled " + camera.enabled : ""));
		}
	}
}

/*
 * Sets up and runs a flocking scene. At start it binds the four cameras and their audio listeners,
 * sizes and places the four walls, adds a sphere near the centre, and sets the tuning factors that
 * each Agent reads. It then registers the existing Agent1 and spawns nine more boids and ten
 * tokens at random spots. Each frame it handles keys for cameras, adding and removing boids and
 * toggling the HUD, plus a right click that drops a boid, half-second frame-rate statistics and
 * random token spawning. Agents read the shared lists, factors and collision timer, and call back
 * detruireBoid, detruireTokens and GenererCollision.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Engine : MonoBehaviour
{
	public const int nbTokensDepart = 10;
	public GameObject Agent1;
	public Camera CameraOrtho1;   	/// les camera
	public Camera CameraPerspective2;
	public Camera CameraPremierePersonne3;
	public Camera CameraTroisiemePersonne4;
	
	public AudioListener ListenerCamera1;	 // l'ecoute ne doit etre que dans la camera active
	public AudioListener ListenerCamera2;
	public AudioListener ListenerCamera3;
	public AudioListener ListenerCamera4;
	
	public GUIText nbAgentsText;		//affichage text
	public GUIText msTrameText;
	public GUIText nbCollisionsText;
	public GUIText nbFPSText;
	/// <summary>
	/// Frame statistics: numeroTrame counts frames in the current window, tramesADate sums their
	/// instantaneous rates, and the window lasts intervalleMAJ seconds.
	/// </summary>
	public int numeroTrame = 0;			//numero de la trame courante
	public float tramesADate;
	public float tempsRestantIntervalle = 0;
	public float intervalleMAJ = 0.5f;
	public int nbCollisions = 0;
	public  Texture balleTexture;
	public Texture tokenTexture;

	/// <summary>
	/// Agent1 plays its collision sound only once this reaches 0.5 seconds, then sets it back to 0.
	/// </summary>
	public float tempsDepuisDerniereCollision=0;
    /// <summary>
    /// Agent.regle1 divides the offset to the centre of mass by this, so 1500 moves a boid 1/1500
    /// of that distance per frame.
    /// </summary>
    public float facteurRapprochement;
    public float facteurCollision;
    public float facteurCohesion;
    public float facteurCollisionMur;
    public float vitesseMax;
    public int hauteurScene;
    public int largeurScene;
    /// <summary>
    /// Agent.regle4 pushes a boid back once it is within 2 units of these half-extents, so for
    /// example beyond x = ±78.
    /// </summary>
    public int demiHauteurScene;
    public int demiLargeurScene;
    
    public bool HUDEnabled = true;


    public Color couleurFond = Color.black;
    public Color couleurAgent1 = Color.white;
    public Color couleurMurs = Color.white;

	//creation random
    public System.Random rand= new System.Random();
	/// <summary>
	/// Incremented before use, so the first created boid is Agent2 and the scene's Agent1 keeps its
	/// name.
	/// </summary>
	public int idAgent =1; //identifiant des boids
	/// <summary>
	/// Keyed by GameObject name with the default string order, so "Agent10" sorts before "Agent2".
	/// </summary>
	public SortedList<string, GameObject> lesAgents = new SortedList<string, GameObject>();
	
	
	
	public int idToken = 1; //identifiant des tokens
	public SortedList<string, GameObject> lesTokens = new SortedList<string, GameObject>();
	
	



    void Start () 
	{
        
    	Agent1.renderer.material.color = couleurAgent1;
    	
    	// generationMur sets the orthographic size on the camera that generationCamera looks up,
    	// so this order keeps both on the same object.
    	generationCamera();
    	generationMur();
		
//forces du champ		
		GameObject ChampForce =  GameObject.CreatePrimitive(PrimitiveType.Sphere);
		ChampForce.name = "ChampForce";
		ChampForce.transform.localScale = new Vector3(10,10,10);
		ChampForce.transform.position = new Vector3(0,0,11);
		ChampForce.renderer.material.color = new Color(1,1,1);
		
		
		
		// Set in code here, so values entered in the inspector are replaced.
		this.facteurRapprochement=1500; //rapprochement
        this.facteurCollision=1.5f; //eviter la collision
        this.facteurCohesion= 10; //suivre la meme direction
        this.facteurCollisionMur= 1; //pour les murs
        this.vitesseMax=1f; //mettre une limite de vitesse/3
		

        // Agent1 already exists in the scene; it is registered under its own name so flocking and
        // deletion can find it.
        lesAgents.Add("Agent1",GameObject.Find("Agent1"));
    		//creation des boids random et bz
    	for(int i=0; i<9; i++){
			// rand.Next excludes its upper bound, so x falls in -80..79 and y in -45..44, which
			// can be inside the wall margin.
			creerBoid(rand.Next(-demiLargeurScene,demiLargeurScene),rand.Next(-demiHauteurScene,demiHauteurScene));//placement des BOIDS
			}
			
			
			//creation tokens
			
			for(int i=0; i<nbTokensDepart; i++){
			creerToken(rand.Next(-demiLargeurScene,demiLargeurScene),rand.Next(-demiHauteurScene,demiHauteurScene));//placement des tokens
			}

		tempsRestantIntervalle = intervalleMAJ;
    }
    
	private void generationMur() 
	{
			//juste creation mur et positionner et colorer//

        hauteurScene = 90;
        largeurScene = 160;
        // With 90 and 160 the halves are 45 and 80; the orthographic size is half the view height,
        // so the view spans the scene's height.
        demiHauteurScene = hauteurScene/2;
        demiLargeurScene = largeurScene/2;
		CameraOrtho1.orthographicSize = demiHauteurScene;
		
		GameObject MurDroit = GameObject.Find("MurDroit");
		GameObject MurGauche = GameObject.Find("MurGauche");
		GameObject MurHaut = GameObject.Find("MurHaut");
		GameObject MurBas = GameObject.Find("MurBas");
		
		MurDroit.transform.localScale = new Vector3(1,hauteurScene,1);
		// Each wall is centred 0.5 inside the edge so its 1-unit thickness ends at the edge;
		// MurDroit sits on negative x and MurGauche on positive x.
		MurDroit.transform.localPosition = new Vector3(-(demiLargeurScene-0.5f),0,0);
		
		MurGauche.transform.localScale = new Vector3(1,hauteurScene,1);
		MurGauche.transform.localPosition = new Vector3(demiLargeurScene-0.5f,0,0);
		
		MurHaut.transform.localScale = new Vector3(largeurScene,1,1);
		MurHaut.transform.localPosition = new Vector3(0,demiHauteurScene-0.5f,0);
		
		MurBas.transform.localScale = new Vector3(largeurScene,1,1);
		MurBas.transform.localPosition = new Vector3(0,-(demiHauteurScene-0.5f),0);
		
		MurDroit.renderer.material.color = couleurMurs;
		MurGauche.renderer.material.color = couleurMurs;
		MurHaut.renderer.material.color = couleurMurs;
		MurBas.renderer.material.color = couleurMurs;
	}

	private void generationCamera() 
	{
	
		// Replaces whatever the fields held with the objects found by these names.
		this.CameraOrtho1 = (Camera)(GameObject.Find("CameraOrtho1").GetComponent(typeof(Camera)));
		this.CameraPerspective2 = (Camera)(GameObject.Find("CameraPerspective2").GetComponent(typeof(Camera)));
		this.CameraPremierePersonne3 = (Camera)(GameObject.Find("CameraPremierePersonne3").GetComponent(typeof(Camera)));
		this.CameraTroisiemePersonne4 = (Camera)(GameObject.Find("CameraTroisiemePersonne4").GetComponent(typeof(Camera)));
	
		CameraOrtho1.backgroundColor = couleurFond;
		CameraPerspective2.backgroundColor = couleurFond;
		CameraPremierePersonne3.backgroundColor = couleurFond;
		CameraTroisiemePersonne4.backgroundColor = couleurFond;
		ListenerCamera1 = (AudioListener)CameraOrtho1.GetComponent(typeof(AudioListener));
		ListenerCamera2 = (AudioListener)CameraPerspective2.GetComponent(typeof(AudioListener));
		ListenerCamera3 = (AudioListener)CameraPremierePersonne3.GetComponent(typeof(AudioListener));
		ListenerCamera4 = (AudioListener)CameraTroisiemePersonne4.GetComponent(typeof(AudioListener));

		// Starts in the orthographic view, the only one where the right-click placement below
		// works.
		this.ActiverCamera(1);
	}


    void Update () {
		
		// An else-if chain, so only one of these keys acts in a given frame.
		if(Input.GetKeyDown("1"))
		{
			this.ActiverCamera(1);
		}
		else if(Input.GetKeyDown("2"))
		{
			this.ActiverCamera(2);
		}
		else if(Input.GetKeyDown("3"))
		{
			this.ActiverCamera(3);
		}
		else if(Input.GetKeyDown("4"))
		{
			this.ActiverCamera(4);
		}
		else if (Input.GetKeyDown("d"))
		{
			creerBoid(rand.Next(-demiLargeurScene,demiLargeurScene),rand.Next(-demiHauteurScene,demiHauteurScene));
        }
        else if (Input.GetKeyDown("s"))
		{
			// Keeps at least five boids and removes the last key in sorted order. With Agent1 to
			// Agent10, that key is "Agent9".
			if (this.lesAgents.Count>5)
			{
				string lastBoid= lesAgents.Keys[lesAgents.Count-1];
				detruireBoid(lastBoid);
			}
        }

		// Button 1 is the right mouse button.
		if(Input.GetMouseButtonUp(1) && this.CameraOrtho1.enabled)//sauf gauche
		{
			// Maps pixels to scene coordinates; on a 1600-wide screen, x = 1200 gives
			// 1200/1600*160-80 = 40. This matches the view exactly only on a 16:9 screen.
			float x = Input.mousePosition.x/Screen.width * (largeurScene) - (demiLargeurScene);
			float y = Input.mousePosition.y/Screen.height*(hauteurScene) - (demiHauteurScene);
			  // Only places a boid inside the 2-unit margin where regle4 does not push.
			  if(x<=demiLargeurScene-2 && x>=-(demiLargeurScene-2) && y<=demiHauteurScene-2 && y>=-(demiHauteurScene-2) )      {
                creerBoid(x, y); //pour creer l'element précedent
            };
		}
		

		
		tempsRestantIntervalle -= Time.deltaTime;
		// Example: 30 frames of 0.0167 s each sum to about 1800, and 1800/30 gives 60 fps, shown
		// below as about 16.7 ms per frame.
		tramesADate += Time.timeScale / Time.deltaTime;
		numeroTrame++;
		if (tempsRestantIntervalle < 0) 
		{
		    float fpsTrame = tramesADate / numeroTrame;
		    if(HUDEnabled == true){
		    nbFPSText.text = fpsTrame + " Trame/seconde";
			msTrameText.text = (1000/fpsTrame)+" ms/Trame";
		    }
		    else{
		    nbFPSText.text = string.Empty;
			msTrameText.text = string.Empty;
		    }
			this.tempsRestantIntervalle = this.intervalleMAJ;
			this.tramesADate = 0;
			this.numeroTrame = 0;
		}
		
				
		// The HUD text is rewritten every frame, so pressing H shows its effect from the next
		// frame.
		if(HUDEnabled == true){
		nbCollisionsText.text = nbCollisions+" collisions";
		nbAgentsText.text = this.lesAgents.Count + " Agents";
		}
		else{
		    nbCollisionsText.text = string.Empty;
			nbAgentsText.text = string.Empty;
			nbFPSText.text = string.Empty;
			msTrameText.text = string.Empty;
		}
		

		if(Input.GetKeyDown(KeyCode.H))
		{
		
			if (this.HUDEnabled == true){
				this.HUDEnabled = false;
			}	
			else{
				this.HUDEnabled = true;
			}	
		}
		
		tempsDepuisDerniereCollision+=Time.deltaTime;

	// Next(1, 400) returns 1 to 399, so on average one frame in 399 spawns a token.
	if(rand.Next(1, 400) == 1){
			creerToken(rand.Next(-demiLargeurScene,demiLargeurScene),rand.Next(-demiHauteurScene,demiHauteurScene));//placement des tokens

		}
    }


    public void creerBoid(float x, float y)
    {
    	// Ids are never reused, so names stay unique and the Add below never meets a duplicate
    	// key.
    	idAgent++;
    	string idA = "Agent"+idAgent;

	    GameObject Agent = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        // Attaches the Agent script, whose Start then looks up this Engine by the object name
        // "Engine".
        Agent.AddComponent("Agent");
        
        Agent.name = idA;
		Agent.transform.position = new Vector3(x, y, 0);
		Agent.renderer.material.mainTexture = balleTexture;	
		
		double rougeRand = rand.NextDouble();
		double vertRand = rand.NextDouble();
		double bleuRand = rand.NextDouble();
		Agent.renderer.material.color = new Color((float)rougeRand,(float)vertRand,(float)bleuRand);
        
        lesAgents.Add(Agent.name,Agent);
    }
    public void creerToken(float x, float y)
    {
    	idToken++;
    	string idT = "token"+idToken;

	    GameObject token = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        
        token.name = idT;
		token.transform.position = new Vector3(x, y, 0);
		token.transform.localScale = new Vector3(2,2,2);
		
		
		// Yellow, at twice the default size.
		token.renderer.material.color = new Color(1,1,0);
        
        // Agent.verifierToken removes a token once any boid comes within 1.5 units of it.
        lesTokens.Add(token.name,token);
    }
	
	
	
	/// <summary>
	/// Any number other than 1 to 4 leaves the cameras and listeners as they are.
	/// </summary>
	public void ActiverCamera(int p_NumeroCam)
	{
		switch (p_NumeroCam)
			{
				case 1: 
					this.CameraOrtho1.enabled = true;
					this.CameraPerspective2.enabled = false;
					this.CameraPremierePersonne3.enabled = false;
					this.CameraTroisiemePersonne4.enabled = false;
					this.ListenerCamera1.enabled = true;
					this.ListenerCamera2.enabled = false;
					this.ListenerCamera3.enabled = false;
					this.ListenerCamera4.enabled = false;	
					break;
							
				case 2: 
					this.CameraOrtho1.enabled = false;
					this.CameraPerspective2.enabled = true;
					this.CameraPremierePersonne3.enabled = false;
					this.CameraTroisiemePersonne4.enabled = false;
					this.ListenerCamera1.enabled = false;
					this.ListenerCamera2.enabled = true;
					this.ListenerCamera3.enabled = false;
					this.ListenerCamera4.enabled = false;
					break;
								
				case 3: // caméra 3D montée en premier personne
					this.CameraOrtho1.enabled = false;
					this.CameraPerspective2.enabled = false;
					this.CameraPremierePersonne3.enabled = true;
					this.CameraTroisiemePersonne4.enabled = false;
					this.ListenerCamera1.enabled = false;
					this.ListenerCamera2.enabled = false;
					this.ListenerCamera3.enabled = true;
					this.ListenerCamera4.enabled = false;
					break;

								
				case 4: // caméra 3D montée en 3eme personne
					this.CameraOrtho1.enabled = false;
					this.CameraPerspective2.enabled = false;
					this.CameraPremierePersonne3.enabled = false;
					this.CameraTroisiemePersonne4.enabled = true;
					this.ListenerCamera1.enabled = false;
					this.ListenerCamera2.enabled = false;
					this.ListenerCamera3.enabled = false;
					this.ListenerCamera4.enabled = true;
					break;
						}								
	}
	
	public void detruireBoid(string name) 
	{
		// The name is both the list key and the GameObject name, so one string removes the entry
		// and finds the object.
		this.lesAgents.Remove(name);
		detruireObjet(name);
	}
	
	public void detruireTokens(string name){
		this.lesTokens.Remove(name);
		detruireObjet(name);
	}
	
	
	public void detruireObjet(string name) 
	{
		// Finds the object by name and destroys it.
		Destroy(GameObject.Find(name));
	}
	
	public void GenererCollision() 
	{
	
		// Agent.regle2 calls this for each neighbour closer than facteurCollision, so a close pair
		// adds to the count for both boids on every frame they stay close.
		nbCollisions++;
	
	}
	


}

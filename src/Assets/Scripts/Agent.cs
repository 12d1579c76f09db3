using UnityEngine;
public class Agent : MonoBehaviour
{
	public Engine engine;
	public Vector3 directionVoulue; //la prochaine direction voulue
	public AudioSource sourceSon;
	public bool collisionAvecMur; //a un moment
	
	public float argumentSin;
	private bool haut;

    // Use this for initialization
    void Start ()
    {
		engine =(Engine)GameObject.Find("Engine").GetComponent(typeof(Engine));
		directionVoulue = new Vector3(0,0,0);
		// Random phase in [0, 3.1416) so the agents do not pulse in step.
		argumentSin = (float)engine.rand.NextDouble()*3.1416f;
		
		//ajoutee de la musique a boid1
		if (this.name == "Agent1")
			sourceSon = (AudioSource)(GetComponent(typeof(AudioSource)));
    }
    // Update is called once per frame
    void Update ()
    {
		//application des regles de flocking + nouvelle regle de limitation de direction
		directionVoulue =  directionVoulue
			+ regle1()			 
			+ regle2()			  
			+ regle3()			
		    + regle4()      
			+ regle5();     		 

		limiterVitesse();
		verifierToken();
		
		regle6();
			
		// At vitesseMax 1 the agent covers at most 40 units per second, e.g. about 0.67 units per
		// frame at 60 fps.
		this.transform.position += directionVoulue * Time.deltaTime * 40; //40 pour ralentire un peu

		if(collisionAvecMur){
		GenererCollision();
		}
		
		// Cleared every frame, so regle4 must set it again on each frame the agent stays near a
		// wall.
		collisionAvecMur=false;

		
		argumentSin+= Time.deltaTime;
		
		// Sin+1 spans 0 to 2; the floor keeps the sphere at least 0.3 wide.
		float rendu = Mathf.Sin(argumentSin)+1;
		if(rendu<0.3f)
			rendu=0.3f;
		
		this.transform.localScale = new Vector3(rendu,rendu,rendu);
    }
    void OnMouseDown()
    	//detruire le boid quand on clique dessus gauche
    {
		if(this.name != "Agent1")
		{
		
			engine.detruireBoid(this.name);
		}
    }
     // Méthodes utilitaires  'regles'
    private Vector3 regle1() //1 : reste groupe
    {
		Vector3 positionCentreDeMasse = new Vector3(0,0,0); //position du centre de masse calcule
		foreach(GameObject a in engine.lesAgents.Values){ //somme des position des autre boids
            if (a.name != this.name)
                positionCentreDeMasse += a.transform.position;
        }
        // This check must stay before the division; a lone agent would otherwise divide by zero.
        // It assumes this agent is itself in lesAgents.
        if (engine.lesAgents.Count == 1) //seul: pas de groupe
            return new Vector3(0,0,0);
        positionCentreDeMasse /= (engine.lesAgents.Count - 1);
		// With facteurRapprochement 1500, each frame closes 1/1500 of the gap to the group centre.
		return (positionCentreDeMasse - this.transform.position) / engine.facteurRapprochement;
    }
    
    private Vector3 regle2() //2: eviter de proche en proche
    {
		Vector3 reculer = new Vector3(0,0,0);
		foreach(GameObject a in engine.lesAgents.Values){ //somme des position des autre boids
            // Each close neighbour counts one collision, so a touching pair adds two per frame,
            // one from each side.
            if (a.name != this.name && Vector3.Distance(a.transform.position,this.transform.position)<engine.facteurCollision) {
				GenererCollision();
				reculer-= a.transform.position-this.transform.position;
			}
        }
		return (reculer);
    }
    
    private Vector3 regle3() //3 : aller dans la meme direction
	{
		Vector3 DirectionCentreDeMasse = new Vector3(0,0,0); //position du centre de masse calcule
		foreach(GameObject a in engine.lesAgents.Values){ //somme des vitesse des boids
            if (a.name != this.name)
                DirectionCentreDeMasse += ((Agent)(a.GetComponent(typeof(Agent)))).directionVoulue;
        }
		if (engine.lesAgents.Count == 1) //seul: pas de direction a suivre
			return new Vector3(0,0,0);
		DirectionCentreDeMasse /= (engine.lesAgents.Count - 1);
		// With facteurCohesion 10, a direction gap of 1 adds 0.1 this frame.
		return (DirectionCentreDeMasse - directionVoulue)/engine.facteurCohesion; //on soustrait la direction de la position courante pour avoir la difference et ne pas remplacer le mouvement par la vitesse
    }
    
    private Vector3 regle4() //regle 4 : eviter les murs.
    {
		Vector3 direction = new Vector3(0,0,0);
		// Triggers 2 units before the edge, e.g. at |x| >= 78 for a half width of 80. The x and y
		// tests are separate, so a corner gets both pushes.
		if(this.transform.position.x <= -(engine.demiLargeurScene-2)){
		        direction += new Vector3(engine.facteurCollisionMur, 0, 0);
	            collisionAvecMur = true;
		}
        else if (this.transform.position.x >= (engine.demiLargeurScene-2))
        {
            direction += new Vector3(-engine.facteurCollisionMur, 0, 0);
            collisionAvecMur = true;
		}

		if(this.transform.position.y >= (engine.demiHauteurScene-2))
        {
            direction += new Vector3(0, -engine.facteurCollisionMur, 0);
            
			collisionAvecMur = true;
		}
		else if(this.transform.position.y <= -(engine.demiHauteurScene-2))
		{
			direction += new Vector3(0, +engine.facteurCollisionMur, 0);
			
			collisionAvecMur = true;
		}
		return direction;
	}
    
    private Vector3 regle5() //quelques pas dans une nouvelle direction.
    {
		Vector3 direction = new Vector3(0,0,0);
		// Next(1,1500) returns 1 to 1499, so a nudge comes on about one frame in 1499.
		if(engine.rand.Next(1,1500)==1)
        {
			direction = new Vector3((float)engine.rand.NextDouble()*1-0.5f,(float)engine.rand.NextDouble()*1-0.5f,0);
		}
		return direction;
	}
	private void regle6()
    //mettre les boids plus enhaut sur le centre. effet champ de force.
	{
		// Distance is measured from the origin in 3D. The shift is 0.5 per frame, not scaled by
		// Time.deltaTime.
		if((Vector3.Distance(new Vector3(0,0,0),this.transform.position)<10f))
		{ // forcer les boids monter sur le terrain
			if(haut==false){
		this.transform.position=new Vector3(this.transform.position.x,this.transform.position.y+0.5f,this.transform.position.z);
				}
			else
			{
		this.transform.position=new Vector3(this.transform.position.x,this.transform.position.y-0.5f,this.transform.position.z);
			}
		}
	}
    
    // limite la vitesse de deplacement
    private void limiterVitesse(){
        float vitesse = directionVoulue.magnitude;//vitesse en cours
		if(vitesse>engine.vitesseMax) {
	
	            // Keeps the heading and sets the length to exactly vitesseMax; a zero vector never
	            // reaches this division.
	            directionVoulue = (directionVoulue/vitesse)*(engine.vitesseMax); //pour recalculer la vitesse
	
		}
	}
    
    // méthodes utilitaires regles 3/4
    //pour les commandes non demandees mais destinees a etre ajoutee au moteur et aux regles
    void GenererCollision() 
    {
    	engine.GenererCollision();
        // Only Agent1 fetches sourceSon in Start, so only it plays a sound, and at most once every
        // 0.5 s.
        if (this.name == "Agent1")
		{ //si c'est le 1er boid
			if(engine.tempsDepuisDerniereCollision>=0.5f){
				if((engine.CameraPremierePersonne3.enabled)||(engine.CameraTroisiemePersonne4.enabled))
				{
					sourceSon.volume=0.5f;
				}
				else
					sourceSon.volume=1;

				sourceSon.Play();
				engine.tempsDepuisDerniereCollision=0;
			}
				
			
		}
	}

	private void verifierToken(){
		//verifier si un token a ete touche
		foreach(string e in engine.lesTokens.Keys){
					if(Vector3.Distance(engine.lesTokens[e].transform.position,this.transform.position)<1.5)
					{
						engine.detruireTokens(e);
						// Removing from lesTokens while its keys are being enumerated would break
						// the enumeration, so the loop stops after one token; at most one token is
						// taken per agent per frame.
						break;
				}
			}
		}
}

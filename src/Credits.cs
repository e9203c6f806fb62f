using UnityEngine;

public class Credits : MonoBehaviour
{
	/// <summary>
	/// Style for the home button; as a public field Unity serializes it, so it can be set in the
	/// Inspector.
	/// </summary>
	public GUIStyle home_btn;
	/// <summary>
	/// Current y of the top of the credit column in GUI coordinates, where y grows downward;
	/// lowering it moves the text up. Update keeps it between min and max.
	/// </summary>
	private float scroll;
	/// <summary>
	/// Pointer y from the previous held frame, used to turn pointer motion into per-frame deltas.
	/// </summary>
	private float last_touch;
	/// <summary>
	/// Last frame's pointer movement in pixels; after release it doubles as the coasting velocity,
	/// shrinking 10% per frame until it is 0.1 or less.
	/// </summary>
	private float delta_touch;
	/// <summary>
	/// Upper bound of scroll and its starting value, near the bottom of the screen.
	/// </summary>
	private float max;
	/// <summary>
	/// Lower bound of scroll, reached when the column has moved up as far as it can.
	/// </summary>
	private float min;
	/// <summary>
	/// Auto-scroll rate in pixels per second, 7.5% of screen height.
	/// </summary>
	private float scroll_speed;

	/// <summary>
	/// Credit strings and link URLs, all filled in Start; each link text is drawn as a label with
	/// an invisible button over it that opens the matching URL.
	/// </summary>
	private string top_text;
	private string visit_us;
	private string privacy;
	private string visit_us_link;
	private string privacy_link;
	private string copyright;
	private string commons;
	private string commons_link;
	/// <summary>
	/// Image-credit text, built on first read and cached in _attribution. Assigning a non-empty
	/// string replaces it; assigning string.Empty makes the next read rebuild the default list; a
	/// null value makes the Equals call throw on the next read.
	/// </summary>
	public static string attribution {
		set { _attribution = value; }
		get {
			// Every appended line ends with a newline, the last included, so Start's newline count
			// equals the number of lines, heading included.
			if (_attribution.Equals(string.Empty))
			{
				// A heading line comes first, followed by one subject-and-credit line per image.
				_attribution = "Attributed Image Authors\n";
				_attribution += "Acorns: Oakmoth\n";
				_attribution += "Adam Sandler: Rosa Lindqvist\n";
				_attribution += "Afghan Hound: Tomas Ferrand Vidal\n";
				_attribution += "Airplane: Pieter Aldous\n";
				_attribution += "Airshow: http://konflikty.pl/\n";
				_attribution += "Albatross: RT Calloway\n";
				_attribution += "Alec Baldwin: drmarlowtide\n";
				_attribution += "Alligator: fiona marie.\n";
				_attribution += "Andy Samberg: Harold Penwick\n";
				_attribution += "Anne Hathaway: Ivan Roult\n";
				_attribution += "Anteater: Glen Arbury\n";
				_attribution += "Armadillo: Carl/Edith Marrow\n";
				_attribution += "Ashley Olsen: Harold Penwick\n";
				_attribution += "Ashton Kutcher: Harold Penwick\n";
				_attribution += "Audi: Auto Watcher\n";
				_attribution += "Avocado: Malcolm Treadway\n";
				_attribution += "Aziz Ansari: Harold Penwick\n";
				_attribution += "Backgammon: GFDL\n";
				_attribution += "Badger: StripeRunner\n";
				_attribution += "Bald Eagle: Anton Verhaal\n";
				_attribution += "Barack Obama: CAPAF\n";
				_attribution += "Bartender: Quorvin\n";
				_attribution += "Base Jumping: Galanis Petros\n";
				_attribution += "Basketball: usnavy\n";
				_attribution += "Bass Drum: Marisol\n";
				_attribution += "Batteries: Owen Tarr\n";
				_attribution += "Beach: Harold Penwick\n";
				_attribution += "Beater: Lionel Ellory\n";
				_attribution += "Bench: Declan Hurst\n";
				_attribution += "Ben Affleck: Nora\n";
				_attribution += "Ben Stiller: Wei Lantao\n";
				_attribution += "Betty White: Harold Penwick\n";
				_attribution += "Big Ben: Cepolina.com\n";
				_attribution += "Bill Gates: Joost van Brink\n";
				_attribution += "Bill Maher: Harold Penwick\n";
				_attribution += "Bill Murray: Neil Ashcombe\n";
				_attribution += "Billiards: Mia by Harbor\n";
				_attribution += "Blimp: Kestrel77\n";
				_attribution += "Blue Heron: Raymond T. Colfax\n";
				_attribution += "Blue Man Group: Caio Ferraz\n";
				_attribution += "Bonsai Tree: Jn.tiny\n";
				_attribution += "Bowl cut: Q7PL93ZA\n";
				_attribution += "Brad Pitt: Tess\n";
				_attribution += "Bruce Willis: Bram Wolters\n";
				_attribution += "Bubble: Gustav204871\n";
				_attribution += "Buddha: Lutz Kramm\n";
				_attribution += "Bulldozer: NumberRook\n";
				_attribution += "Burger: gustyfred\n";
				_attribution += "Bus Stop: Paula Wrenfield\n";
				_attribution += "Butterflies: Bartholomew Reese\n";
				_attribution += "Camel: VERANOUX\n";
				_attribution += "Cameron Diaz: Harold Penwick\n";
				_attribution += "Capybara: SentinelAlpha\n";
				_attribution += "Caramels: Jonah-Lark\n";
				_attribution += "Cashews: Aoi\n";
				_attribution += "Castle: Gregor Finlayson\n";
				_attribution += "Catapult: MattyV\n";
				_attribution += "Caterpillar: Colin Tharp\n";
				_attribution += "Catfish: Lars Hovland\n";
				_attribution += "Cello: Ulrich Brenner\n";
				_attribution += "Centipede: R.hollis\n";
				_attribution += "Chainmail: LenaDufour\n";
				_attribution += "Chameleon: Cyril Aldwick\n";
				_attribution += "Chandelier: Freddie Carrow\n";
				_attribution += "Cheetah: Birgit Sondergaard\n";
				_attribution += "Chess: Norman Brightmore\n";
				_attribution += "Chevrolet: Mateo RV\n";
				_attribution += "Chipmunk: Thaddeus\n";
				_attribution += "Cinnamon: photos8.com\n";
				_attribution += "Classroom: KB Miles\n";
				_attribution += "Clothes line: Jodie Platt\n";
				_attribution += "Clown: Sandro Bellucchi\n";
				_attribution += "Clownfish: MeiLingSu\n";
				_attribution += "Coconut: Bernd Hoflechner\n";
				_attribution += "Cocoon: Wesley Durand\n";
				_attribution += "Colosseum: Jens Morlock\n";
				_attribution += "Conan O'Brien: Percy-Ashgrove\n";
				_attribution += "Coral: Anselmo Lindholm\n";
				_attribution += "Cotton Candy: gustyfred\n";
				_attribution += "Cow: Ingrid Brookside\n";
				_attribution += "Crane: NorthFrame\n";
				_attribution += "Curling: Otto\n";
				_attribution += "Daisy: Rainer Stolberg\n";
				_attribution += "Darts: Keith Doyle\n";
				_attribution += "DeLorean: Vok83\n";
				_attribution += "Dew: Aurel Castagne\n";
				_attribution += "Dolphin: Dean Soong\n";
				_attribution += "Dominoes: Graham Pellow\n";
				_attribution += "Dragonfly: Samrvadon\n";
				_attribution += "Drew Barrymore: Harold Penwick\n";
				_attribution += "Duck: Stelios Papadrakos\n";
				_attribution += "Dung Beetle: Carla Jean Fenwick\n";
				_attribution += "Eddie Murphy: Harold Penwick\n";
				_attribution += "Edward Norton: Harriet Moselle\n";
				_attribution += "Eel: Kvaldren\n";
				_attribution += "Eggplant: Lufa Farms\n";
				_attribution += "Eggs: gustyfred\n";
				_attribution += "Eiffel Tower: Haoran Zhou\n";
				_attribution += "Ellen Page: gideonmarsh.example\n";
				_attribution += "Elton John: Harold Penwick\n";
				_attribution += "Emma Watson: Harold Penwick\n";
				_attribution += "Empire State Building: Tobias Lenhart\n";
				_attribution += "Falcon: Robbo-K\n";
				_attribution += "Faucet: Ned Fairweather\n";
				_attribution += "Feather: Hal Brockway\n";
				_attribution += "Fencing: Claire-Sophie Tran\n";
				_attribution += "Fire Breathing: Micah Dunmore\n";
				_attribution += "Fire Hydrant: Gil\n";
				_attribution += "Fireplace: Kieran Harkin\n";
				_attribution += "Firetruck: Jrtellow\n";
				_attribution += "Fireworks: Adrian Holloway\n";
				_attribution += "Fishing Rods: Wojtek P.\n";
				_attribution += "Flamingo: Matthias Kornberger\n";
				_attribution += "Fly: RT Calloway\n";
				_attribution += "Fog: Dieter Hallstein\n";
				_attribution += "Fountain: brisklink\n";
				_attribution += "Fox: Walt Emberly\n";
				_attribution += "Garfield: Paws Inc.\n";
				_attribution += "Garlic: Helmut Strass\n";
				_attribution += "Gazebo: Franz Kollner\n";
				_attribution += "Gazelle: Leila Clara Farahani\n";
				_attribution += "Geese: Duncan Strachan\n";
				_attribution += "Genesha: Anaya\n";
				_attribution += "George Clooney: Pavel Hruby\n";
				_attribution += "George Lucas: Danny Prescott\n";
				_attribution += "Giraffe: GFDL\n";
				_attribution += "Goat: Kestrel77\n";
				_attribution += "Go Kart: Kestrel77\n";
				_attribution += "Golf: tidefinch@mail.example\n";
				_attribution += "Gorilla: Graeme Oliphant\n";
				_attribution += "Gottfried: Jasmine Corwell\n";
				_attribution += "Grand Canyon: PDPohoto.org\n";
				_attribution += "Grass: Russell Quimby\n";
				_attribution += "Great Wall of China: Kevin Shorecroft\n";
				_attribution += "Grizzly Bear: Lyle Halvorsrud\n";
				_attribution += "Hazelnuts: Vega\n";
				_attribution += "Hippopotamus: Theo Marchetti\n";
				_attribution += "Hive: Enzo Cavalleri\n";
				_attribution += "Hornet: bugatlas\n";
				_attribution += "Horse: Lise Norgaard\n";
				_attribution += "Ice Cream Truck: ShinyJunk LA\n";
				_attribution += "Igloo: Torben Hald\n";
				_attribution += "Ivy: Velmoro\n";
				_attribution += "J.K. Rowling: Mikael Sundqvist\n";
				_attribution += "Jaguar (Car Company): Cepolina.com\n";
				_attribution += "Jaguar: Chiara Voltani\n";
				_attribution += "James Franco: Athena-in-LA\n";
				_attribution += "Jason Segel: Gina Castellano\n";
				_attribution += "Jeans: bluedawn@mail.example\n";
				_attribution += "Jelly Beans: Jonah-Lark\n";
				_attribution += "Jellyfish: GraphiteLA\n";
				_attribution += "Jerry Seinfeld: Howard Glass\n";
				_attribution += "Jesse Eisenberg: Ramon Aguilera\n";
				_attribution += "Jet Pack: hushthesound\n";
				_attribution += "Jet Ski: kx7m\n";
				_attribution += "John Deere: Barrow & Finch\n";
				_attribution += "Johnny Depp: heapsofbillion\n";
				_attribution += "John Travolta: Stefan Roehl\n";
				_attribution += "Juggler: Philip Carmody\n";
				_attribution += "Justin Bieber: Rizal Pratama\n";
				_attribution += "Justin Timberlake: Marco Venditti\n";
				_attribution += "Kim Kardashian: Gideon Marsh\n";
				_attribution += "Kite: Ines Carvalho\n";
				_attribution += "Kiwi: Josie_Brennock\n";
				_attribution += "Koala: Blake Harlan\n";
				_attribution += "Komodo Dragon: aoi\n";
				_attribution += "Kristen Stewart: Trent Baskin\n";
				_attribution += "Lamborghini: Giulia Moretto\n";
				_attribution += "Lamp: beno58\n";
				_attribution += "Leaves: oregondot\n";
				_attribution += "Lemons: Cepolina.com\n";
				_attribution += "Lemur: Megan Dorsey\n";
				_attribution += "Leonardo DiCaprio: Hanno\n";
				_attribution += "Leopard: Fogvill\n";
				_attribution += "Liberty Bell: GFDL\n";
				_attribution += "Light bulb: Vito\n";
				_attribution += "Lighthouse: Gordon Pryce\n";
				_attribution += "Llama: Bobby Lassiter\n";
				_attribution += "Lobsters: Wilbur Hatchett\n";
				_attribution += "Lollipop (GC): sweetstudio.example\n";
				_attribution += "Lollipops: Rhea\n";
				_attribution += "Manatee: Gus Parrow\n";
				_attribution += "Mark Zuckerberg: Laurent Gervais\n";
				_attribution += "Meditation: Somchai Ritthong\n";
				_attribution += "Meerkat: Lotte&Bertram\n";
				_attribution += "Mercedes: Giulia Moretto\n";
				_attribution += "Michael Jordan: Nathan Kroll\n";
				_attribution += "Michael Moore: Harold Penwick\n";
				_attribution += "Mick Jagger: Helios\n";
				_attribution += "Microchip: PDPhoto.org\n";
				_attribution += "Microphone: Zbrowsky\n";
				_attribution += "Mila Kunis: Trent Baskin\n";
				_attribution += "Mime: Colby Serrano\n";
				_attribution += "Mini Cooper: Fabian K. Weller\n";
				_attribution += "Model T: Dataglyph\n";
				_attribution += "Mohawk: Rohn4419\n";
				_attribution += "Monorail: Kurt by C\n";
				_attribution += "Monster Truck: Hank Ridley\n";
				_attribution += "Moose: Brenda Ashby\n";
				_attribution += "Morgan Freeman: PamLund\n";
				_attribution += "Moss: Jakob Wendt\n";
				_attribution += "Mother Teresa: Vastano\n";
				_attribution += "Mount Fuji: Aoi\n";
				_attribution += "Mussels: Derval\n";
				_attribution += "Natalie Portman: Victor Salgado\n";
				_attribution += "Neil Harris: Melissa Da Costa\n";
				_attribution += "Notre Dame: Cepolina.com\n";
				_attribution += "Okapi: Milo321\n";
				_attribution += "Opera House: Warren Tang\n";
				_attribution += "Oprah Winfrey: Knud Aagaard\n";
				_attribution += "Orangutan: Arjun Sethna\n";
				_attribution += "Ostrich: Valmo\n";
				_attribution += "Owl: Costas Lambrou\n";
				_attribution += "Palm Trees: Clive Hale\n";
				_attribution += "Panama Hat: Ernesto\n";
				_attribution += "Panda: Roger P. Lindell\n";
				_attribution += "Papayas: K. Rauch\n";
				_attribution += "Paper Cranes: Julien_BQ\n";
				_attribution += "Parachutes: Dmitri\n";
				_attribution += "Paris Hilton:  \tgabbiano r\n";
				_attribution += "Parkour: Ulises Cretano\n";
				_attribution += "Parrot: Jorg Haberl\n";
				_attribution += "Pasta: Margot Ellison\n";
				_attribution += "Peace Sign: Elmer Whitcombe\n";
				_attribution += "Pears: Trzelak\n";
				_attribution += "Pelican: Rasmo\n";
				_attribution += "Penguin: Hennig Brauer/AWI\n";
				_attribution += "Pepsi: Pablorq\n";
				_attribution += "Piano: jo-n\n";
				_attribution += "Pier: Ankerwind / Fr. Lotz\n";
				_attribution += "Pinecones: Stuart Pennock\n";
				_attribution += "Pillsbury Doughboy: Yoav Tamari\n";
				_attribution += "Pizza: tim_tim1998\n";
				_attribution += "Platypus: Ken Liao\n";
				_attribution += "Pocket Watch: Mathilde Verrier\n";
				_attribution += "Poison Ivy: Randnotiz\n";
				_attribution += "Poker: Margot Ellison\n";
				_attribution += "Police Officer: Call me Sid\n";
				_attribution += "Pomegranate: GFDL\n";
				_attribution += "Poppies: Marc-Henri Delvaux\n";
				_attribution += "Poseidon: GFDL\n";
				_attribution += "Praying Mantis: Ravi Menon\n";
				_attribution += "Prince: tolker\n";
				_attribution += "Pufferfish: Harz Lumenfeld\n";
				_attribution += "Puffin: Volker Stindt\n";
				_attribution += "Pyramid: Vera\n";
				_attribution += "Quail: Ray Dobbins\n";
				_attribution += "Raking: Curtis Ostrander\n";
				_attribution += "Ram: Ted Mahoney\n";
				_attribution += "Raspberries: Kestrel77\n";
				_attribution += "Recycle: greenloop.example\n";
				_attribution += "Red Bull: frAAAme.example\n";
				_attribution += "Red Panda: Matthias Kornberger\n";
				_attribution += "Restroom: Harold Penwick\n";
				_attribution += "Rhinoceros: Roger P. Lindell\n";
				_attribution += "Rhubarb: Erik Lofgren\n";
				_attribution += "Rice Krispies: Kellogg's\n";
				_attribution += "Rio de Janeiro: Horst\n";
				_attribution += "River Rafting: Borisko\n";
				_attribution += "Robert Downey Jr: Hugo Valdane\n";
				_attribution += "Robot: claudiamontes\n";
				_attribution += "Roller Coaster: Windy Cat\n";
				_attribution += "Ron Howard: Harold Penwick\n";
				_attribution += "Rooster: Yves Bardot\n";
				_attribution += "Roses: Hiroto41\n";
				_attribution += "Rotisserie: Lala Pim\n";
				_attribution += "Salma Hayek: FICG\n";
				_attribution += "Sarah Silverman: Irene Pollard\n";
				_attribution += "Saxophone: Gerard Stoll\n";
				_attribution += "Scooter: Kelvin Ng\n";
				_attribution += "Sea anemone: Odd Hare\n";
				_attribution += "Sea Turtle: S.Ekholm\n";
				_attribution += "Sea Urchins: Noa Peretz\n";
				_attribution += "Seal: NWCouncil\n";
				_attribution += "Seahorse: Grant Whitlow\n";
				_attribution += "Semi Truck: qz\n";
				_attribution += "Seth Green: Trent Baskin\n";
				_attribution += "Seth Rogen: Norvasil\n";
				_attribution += "Shania Twain: Anybody47\n";
				_attribution += "Sharks: Karun MooseCopier\n";
				_attribution += "Shish Kebab: RJT\n";
				_attribution += "Shoes: Ike Marlow\n";
				_attribution += "Shovel: Yannis Vlahos\n";
				_attribution += "Skateboard: Al Ruston\n";
				_attribution += "Skates: Henry Kwan\n";
				_attribution += "Ski lift: Tomasz Ruddek\n";
				_attribution += "Skiing: Trysil\n";
				_attribution += "Skydiving: Vantrel\n";
				_attribution += "Slinky: GFDL\n";
				_attribution += "Sloth: Georgewtaylor\n";
				_attribution += "Smart Car: Oscar Penn\n";
				_attribution += "Snowmobile: Track Flips\n";
				_attribution += "Soap: Birgit Sondergaard\n";
				_attribution += "Solar Panels: Jay Easton\n";
				_attribution += "Soldier: Baltavia\n";
				_attribution += "Spaghetti: Paolo Fumagalli\n";
				_attribution += "Sphinx: Rhys Tolland\n";
				_attribution += "Sprinkler: RT Calloway\n";
				_attribution += "Squash: Oleg Vashchenko\n";
				_attribution += "Squirrel: Fabio Del Sarto\n";
				_attribution += "Starburst: Jonah-Lark\n";
				_attribution += "Starfish: Harold Penwick\n";
				_attribution += "Stephen Colbert: Harold Penwick\n";
				_attribution += "Steve Carell: Benpup\n";
				_attribution += "Steven Tyler: marcobarros\n";
				_attribution += "Stone: Phil_Ramsden\n";
				_attribution += "Stonehenge: Olivier Laurent\n";
				_attribution += "Stop Sign: monsieur.tempete\n";
				_attribution += "Submarine: Abe Kessler\n";
				_attribution += "Subway Car: Taliho\n";
				_attribution += "Sunflower: PDPhoto.org\n";
				_attribution += "Sushi: Seaview Guesthouse\n";
				_attribution += "Swan: Brenda Ashby\n";
				_attribution += "Sweet Potatoes: Polly Vane\n";
				_attribution += "Swimming Pool: Aurelio Zamora\n";
				_attribution += "Sylvester Stallone: Thibault Morel\n";
				_attribution += "Tacos: CadeRisk\n";
				_attribution += "Taj Mahal: Kavish\n";
				_attribution += "Tarantula: Emilio Duarte\n";
				_attribution += "Taxi Cabs: Vexo\n";
				_attribution += "Teepee: Dwight Ramos\n";
				_attribution += "The Louvre: lin m\n";
				_attribution += "Tiger (GC): freestock.ca\n";
				_attribution += "Tina Fey: Trent Baskin\n";
				_attribution += "Toad: Nigel Ashdown\n";
				_attribution += "Toaster: Lionel Ellory\n";
				_attribution += "Toothbrush: moonlighttown\n";
				_attribution += "Tom Hanks: Howard Glass\n";
				_attribution += "Toucan Sam: Kellogg's\n";
				_attribution += "Tracey Morgan: Harold Penwick\n";
				_attribution += "Traffic Cones: Hector Brasa\n";
				_attribution += "Traffic Light: Jacko64\n";
				_attribution += "Train: Kurt by C\n";
				_attribution += "Trampoline: Memphis CVB\n";
				_attribution += "Transformers: Bart Ludo\n";
				_attribution += "Trapeze Artist: Solenne\n";
				_attribution += "Tree house: Valdin\n";
				_attribution += "Trojan Horse: LukasLuk\n";
				_attribution += "Tumbleweed: FlawedFreddy\n";
				_attribution += "Unicorn: Gaston Fournier\n";
				_attribution += "Utensils: Wade Holcomb\n";
				_attribution += "Ventriloquist: Marionettefolk\n";
				_attribution += "Venus Flytrap: Cepolina.com\n";
				_attribution += "Vultures: Loic\n";
				_attribution += "Waffles: samgourmet\n";
				_attribution += "Wagon: Raymond T. Colfax\n";
				_attribution += "Walrus: USFWS\n";
				_attribution += "Washington: Arne Solvik\n";
				_attribution += "Wasp: Konrad Maier\n";
				_attribution += "Water Lily: PDPhoto.org\n";
				_attribution += "Waterfall: Edmund R. Castelli\n";
				_attribution += "Watering Can: MaxMango\n";
				_attribution += "Whoopi Goldberg: Gerhard Wessel\n";
				_attribution += "Will Smith: Walmart Stores\n";
				_attribution += "Woody Harrelson: Clark Benton\n";
				_attribution += "Yacht: Orsay\n";
				_attribution += "Yak: Leon Barclay\n";
				_attribution += "Yoga: Calvin Osei\n";
				_attribution += "Yoyo: ZandroVeeZ\n";
				_attribution += "Zip line: go.shiraume\n";
			}
			// Later reads find the field non-empty and return the cached text without rebuilding
			// it.
			return _attribution;
		}
	}
	/// <summary>
	/// Backing store; it starts empty so the first read of attribution fills it. Being static, the
	/// built text survives reloading the scene.
	/// </summary>
	private static string _attribution = string.Empty;
	/// <summary>
	/// Screen rects for each text block, set up in Start; their y values are recomputed from scroll
	/// by AdjustGUIRectsForScroll.
	/// </summary>
	private Rect attribution_rect;
	private Rect top_rect;
	private Rect bottom_rect;
	private Rect visit_us_rect;
	private Rect privacy_rect;
	private Rect copyright_rect;
	/// <summary>
	/// Rect for the home button; scrolling never moves it.
	/// </summary>
	private Rect home_rect;
	private Rect commons_rect;
	/// <summary>
	/// True while the column drifts upward on its own; cleared by a press and set again once
	/// coasting has faded.
	/// </summary>
	bool auto_scroll = true;

	/// <summary>
	/// Builds the text, sizes the rects against the current screen and sets the scroll range.
	/// Screen dimensions are read only here, so a later resolution change does not resize anything.
	/// </summary>
	void Start()
	{
		// Sections are separated by blank lines from doubled newlines, and each blank line counts
		// toward the height estimate below.
		top_text = "Developed By\nPixel Harbor Studio\nBrightfield Ltd.\n\n";
		top_text += "Executive Producers\nGerald Thorne\nMalcolm Treadway\nStanley Corbett\n\n";
		top_text += "Programming\nQuentin Hargrove\n\n";
		top_text += "Artwork\nLiam Corbett\n\n";
		top_text += "Content\nMargot Ellison\nNigel Ashdown\nLiam Corbett\nQuentin Hargrove\n\n";
		top_text += "Testing\nFiona Brandt\nBrett Lavoie\nHolly Brandt\nCaleb Whitford\nTara Lindsey\nGavin Pike\n\n";
		top_text += "Illustrations by Lowell Dufresne";

		// commons_link points at a public Creative Commons license page; the three link labels
		// here are the texts tapped in OnGUI.
		copyright = "Copyright 2014.  All rights reserved.\n\nEye Know is a registered trademark\nof Brightfield Ltd.\nUsed under license.";
		commons = "Tap for Creative Commons Licenses";
		visit_us = "Tap to visit us at pixelharbor.example";
		privacy = "Tap for our privacy policy";
		visit_us_link = "http://www.pixelharbor.example";
		privacy_link = "http://www.pixelharbor.example/privacy";
		commons_link = "http://creativecommons.org/licenses/by-sa/3.0/deed.en";

		// Counts newlines to estimate block heights. Each iteration reads the attribution
		// property, but only the first read builds the string.
		int newline_count = 0;
		for (int i = 0; i < attribution.Length; ++i)
		{
			if (attribution[i] == '\n')
				++newline_count;
		}
		// top_text ends without a newline, so this count is one less than its number of lines.
		int top_newline_count = 0;
		for (int i = 0; i < top_text.Length; ++i)
		{
			if (top_text[i] == '\n')
				++top_newline_count;
		}

		float height = Screen.height;
		float width = Screen.width;
		// Each block is centered with 5% margins and 90% of screen width. Its y is left at 0 here
		// and set by AdjustGUIRectsForScroll.
		top_rect = new Rect(
			width * 0.05f,
			0.0f,
			width * 0.9f,
			Fonts.GetLetterHeight() * top_newline_count * 0.5f
		);
		// Height allows half of Fonts.GetLetterHeight() per newline; with a letter height of 40
		// and 300 newlines the block is 6000 pixels tall.
		attribution_rect = new Rect(
			width * 0.05f,
			0.0f,
			width * 0.9f,
			Fonts.GetLetterHeight() * newline_count *  0.5f
		);
		// One-line height, half a letter height, used for the three link lines.
		visit_us_rect = new Rect(
			width * 0.05f,
			0.0f,
			width * 0.9f,
			Fonts.GetLetterHeight() * 0.5f
		);
		// Rect is a struct, so each assignment copies visit_us_rect's size and position, and the
		// copies are adjusted independently afterward.
		commons_rect = privacy_rect = copyright_rect = visit_us_rect;

		copyright_rect.height *= 5f;

		// Home button height is 7.5% of screen height and its width keeps a 312:124 ratio. On a
		// 1000-pixel-tall screen it is 75 by about 188.7 pixels, inset by 2.5% of screen width
		// from the top-left corner.
		float home_y = height * 0.075f;
		home_rect = new Rect(
			width * 0.025f,
			width * 0.025f,
			home_y * (312f/124f),
			home_y
		);

		// The column starts with its top at 95% of screen height, near the bottom edge, and scroll
		// cannot rise above this.
		max = scroll = height * 0.95f;
		// min is twice the screen height minus the estimated staff and attribution heights. With a
		// 1000-pixel screen and 5000 pixels of text, scroll runs from 950 down to -3000, which
		// auto-scroll at 75 pixels per second covers in about 53 seconds. Text shorter than 1.05
		// screen heights makes min exceed max.
		min = - (top_rect.height + attribution_rect.height) + height * 2f;
		scroll_speed = height * 0.075f;

		// Positions every rect from the initial scroll before the first frame.
		AdjustGUIRectsForScroll();
	}

	/// <summary>
	/// Moves scroll by auto-scroll, drag or coasting each frame, then clamps it. Unity reports the
	/// first touch as mouse button 0 on touch devices, so these mouse calls handle touch as well.
	/// </summary>
	void Update()
	{
		if (auto_scroll)
		{
			// Auto-scroll is time-based, deltaTime times scroll_speed, so its rate does not depend
			// on frame rate. It runs before the press check, so the frame a press begins still
			// drifts once.
			scroll -= Time.deltaTime * scroll_speed;
		}

		// A new press stops auto-scroll and records the starting pointer y, so the first
		// held-frame delta below is zero rather than a jump from an old position.
		if (Input.GetMouseButtonDown(0))
		{
			auto_scroll = false;
			last_touch = Input.mousePosition.y;
		}
		if (Input.GetMouseButton(0))
		{
			// Input.mousePosition.y grows upward while GUI y grows downward, so subtracting the
			// delta makes the text follow the finger: dragging up 20 pixels lowers scroll by 20
			// and lifts the column 20 pixels.
			float current_touch = Input.mousePosition.y;
			delta_touch = current_touch - last_touch;
			last_touch = current_touch;
			scroll -= delta_touch;
		}
		else if (Mathf.Abs(delta_touch) > 0.1f)
		{
			// After release the last delta keeps moving the column, shrinking to 90% each frame. A
			// 20-pixel flick coasts 18, 16.2 and so on, about 180 pixels in total, and reaches 0.1
			// or less after about 51 frames.
			scroll -= delta_touch *= 0.9f;
		}
		else
		{
			// Auto-scroll resumes once coasting has faded. delta_touch keeps its small leftover
			// value, so coasting does not restart before the next drag.
			auto_scroll = true;
		}

		// Clamping comes after all movement; when min exceeds max, the second check wins and
		// scroll sits at min.
		if (scroll > max) { scroll = max; }
		if (scroll < min) { scroll = min; }

		// Escape, which Unity also reports for the Android back button, returns to the Title
		// scene.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel("Title");
		}
	}

	/// <summary>
	/// Runs once per GUI event, so the rects are re-anchored on every event and the button hit
	/// areas match the drawn text during mouse events too.
	/// </summary>
	void OnGUI()
	{
		// Drawing happens only in Repaint events; layout and mouse events still reach the button
		// calls below.
		bool repaint = (Event.current.type == EventType.Repaint);
		if (repaint)
			GUI.DrawTexture(Const.full_rect, Const.bg_tex);

		// Re-anchors before both drawing and hit-testing so both use the current scroll.
		AdjustGUIRectsForScroll();

		if (repaint)
		{
			// Rects are passed by ref, so any change Fonts.Draw makes to them stays in the fields
			// and carries into the buttons and later layouts.
			Fonts.Draw(ref top_rect, Fonts.serif_top_center, top_text);
			Fonts.Draw(ref attribution_rect, Fonts.serif_top_center, attribution);
			Fonts.Draw(ref commons_rect, Fonts.serif_center, commons);
			Fonts.Draw(ref visit_us_rect, Fonts.serif_center, visit_us);
			Fonts.Draw(ref privacy_rect, Fonts.serif_center, privacy);
			Fonts.Draw(ref copyright_rect, Fonts.serif_center, copyright);
		}
		// An empty label with Const.no_style makes an invisible button over the drawn text, so
		// tapping a link line opens its URL through Application.OpenURL.
		if (GUI.Button(commons_rect, string.Empty, Const.no_style))
		{
			Application.OpenURL(commons_link);
		}
		if (GUI.Button(visit_us_rect, string.Empty, Const.no_style))
		{
			Application.OpenURL(visit_us_link);
		}
		if (GUI.Button(privacy_rect, string.Empty, Const.no_style))
		{
			Application.OpenURL(privacy_link);
		}
		// The home button uses its own style and the unscrolled home_rect, so it stays in the
		// top-left corner.
		if (GUI.Button(home_rect, string.Empty, home_btn))
		{
			Application.LoadLevel("Title");
		}
	}

	void AdjustGUIRectsForScroll()
	{
		visit_us_rect.y = commons_rect.y + commons_rect.height;
		privacy_rect.y = visit_us_rect.y + visit_us_rect.height;
		copyright_rect.y = privacy_rect.y + privacy_rect.height * 3f;

		top_rect.y = scroll;
		attribution_rect.y = scroll + top_rect.height;
		// Commons starts 87.5% of the way down the estimated attribution block, overlapping its
		// last eighth; with a 600-pixel block it starts 525 pixels below the block's top.
		commons_rect.y = attribution_rect.y + attribution_rect.height * 0.875f;
	}
}

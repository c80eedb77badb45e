/*
 * A shopper sprite driven by a state machine. GotToDestination charges for a finished visit, picks
 * the next state through GetNextState and WhatToDo, and picks the next destination through the
 * place finders. GetTransitionSteps then plans an A* path over 10-pixel grid cells. On each tick,
 * Move walks the sprite toward the first path step and drops steps as they are reached. It calls
 * GotToDestination when the path runs out or the next cell is barred. Shopping states pause ten
 * ticks on the spot before being charged, and a shopper with a Girlfriend trails her and leaves
 * when she does.
 */
using System;
using System.Collections;
using System.Drawing;

using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Core;
using SdlDotNet.Input;

namespace game
{
	public class Minimalist : Sprite
	{	
		/// <summary>
		/// Also names the sprite image file loaded by UpdateSurface.
		/// </summary>
		public MinimalistType Type;
		public MinimalistState MinimalistState;
		public decimal Budget;
		/// <summary>
		/// When non-null, GetNextState keeps this shopper in Follow, and CanEnter keeps it out of
		/// clothing cells and otherwise applies her rules.
		/// </summary>
		public Minimalist Girlfriend;
		/// <summary>
		/// The cell where the shopper spawned; GetExitPlace walks back to it, and reaching it while
		/// Exiting removes the sprite.
		/// </summary>
		public Shop StartingPosition;
		/// <summary>
		/// Ticks left to stand still; while it is above zero, Move only decrements it.
		/// </summary>
		public int sleep;
		/// <summary>
		/// Lifetime count of failed destination searches; it is never reset here, so once it passes
		/// 3 every later failure sends the shopper out.
		/// </summary>
		public int deniedCount;
		
		/// <summary>
		/// Every destination reached, in order; IsNotNearVisitedShop uses it to spread visits
		/// apart, and WhatToDo reads its count.
		/// </summary>
		public ArrayList ShopsBeenTo = new ArrayList();
		
		private Shop _destinationShop;
		/// <summary>
		/// Cached cell under the sprite; only Move refreshes it, when a path step is reached, so
		/// between steps it can lag the drawn position.
		/// </summary>
		private Shop _currentShop;

		//pathing
		// One generator for all shoppers: clock-seeded ones made in the same tick, such as a
		// couple's, would make the same choices.
		private static Random random = new Random();
		/// <summary>
		/// Remaining path as Nodes holding grid cell indices, running from the next cell to the
		/// destination; empty means there is no step left.
		/// </summary>
		private ArrayList transitionSteps = new ArrayList();
		
		public Minimalist(MinimalistType type, decimal budget, Point position)
		{
			Budget = budget;
			Type = type;
			
			UpdateSurface();
			
			Position = position;

			MinimalistState = MinimalistState.New;
			
			// CurrentShop is read only after Position is set, because its getter caches the cell
			// found from the sprite's coordinates; reading it earlier would fix the wrong cell.
			_destinationShop = CurrentShop;
			
			StartingPosition = CurrentShop;

			// State New has no cost case, so this only moves the shopper to Entering and plans its
			// path to the nearest floor beside an entrance.
			GotToDestination();
		}
		
		public void UpdateSurface()
		{
			// The file name comes from the enum value, e.g. Female gives "Female.png".
			Surface = new Surface(""+Type+".png");
			Surface.TransparentColor = Color.Transparent;
			Surface.Transparent = true;
			Surface.Update();
		}

		public Shop GetCurrentShop()
		{
			// Pixel coordinates map to 10-pixel grid cells, e.g. X 125, Y 40 gives cell [12, 4].
			return Mall.ShopsArray[X / 10, Y / 10];
		}

		public Shop CurrentShop
		{
			get
			{
				if (_currentShop == null)
				{
					_currentShop =  GetCurrentShop();
				}
				return _currentShop;
			}
		}
		
		public Shop DestinationShop
		{
			get
			{
				return _destinationShop;
			}
		}
		
		public Mall Mall
		{
			get
			{
				return Game.Mall;
			}
		}
		
		public override void Update(TickEventArgs args)
		{
			if (args == null)
				throw new ArgumentNullException("args");

			base.Update(args);
			
			Move();
		}
		
		private void GotToDestination()
		{
			// A shopper that walks back to its spawn cell while leaving says goodbye and is
			// removed before any charge.
			if (MinimalistState == MinimalistState.Exiting && StartingPosition.Position == CurrentShop.Position)
			{
				Mall.AddTextMessage(Position, random.Next(2) == 1 ? "Bye!" : "Cya!", 10, Color.Black, 20);
				Kill();
				return;
			}

			// Arrival is an exact match between the shop's position and the sprite's. Looking
			// states have no cost case, so only shopping states charge, and that happens after
			// their ten-tick pause on the spot.
			if (DestinationShop.Position == Position)
			{
				ShopsBeenTo.Add(DestinationShop);
				
				decimal cost = 0;
				Color textColor = Color.Black;
				
				switch (MinimalistState)
				{
					case MinimalistState.Entering:
						if (Type == MinimalistType.Male)
							cost = 0;
						else
							cost = 0;
						break;
					case MinimalistState.Clothing:
						if (Type == MinimalistType.Male)
							cost = 100;
						else
							cost = 40;
						// Example: a male finishing Clothing adds 100 to Mall.Money and shows
						// "$100" in violet; a female adds 40.
						textColor = Color.Violet;
						break;
					case MinimalistState.Electronicing:
						if (Type == MinimalistType.Male)
							cost = 200;
						else
							cost = 100;
						textColor = Color.Yellow;
						break;
					case MinimalistState.Eating:
						if (Type == MinimalistType.Male)
							cost = 30;
						else
							cost = 15;
						textColor = Color.Red;
						break;
					case MinimalistState.Exiting:
						Mall.AddTextMessage(Position, random.Next(2) == 1 ? "Bye!" : "Cya!", 10, Color.Black, 20);
						Kill();
						return;
				}
				
				// Zero-cost visits show no label.
				if (cost > 0)
					Mall.AddTextMessage(Position, "$" + cost.ToString("n0"), 10, textColor, 10);
				
				Mall.Money += cost;
			}

			// Clearing the destination and path first lets GetNextDestinationShop leave the
			// destination null to signal that nothing was found.
			_destinationShop = null;
			transitionSteps = new ArrayList();
			MinimalistState = GetNextState(MinimalistState);
			GetNextDestinationShop();
			
			// Each failed search counts a denial. Up to the third, Laundering is fed in, so
			// GetNextState rolls a fresh goal, or Follow with a Girlfriend. From the fourth on,
			// Angry forces Exiting.
			while (DestinationShop == null)
			{
				deniedCount++;
				if (deniedCount > 3)
				{
					MinimalistState = GetNextState(MinimalistState.Angry);
				}
				else
				{
					MinimalistState = GetNextState(MinimalistState.Laundering);
				}
				GetNextDestinationShop();
			}
		}
		
		/// <summary>
		/// For a searching state, this sets the destination and plans a path. A shopping or
		/// Laundering state instead keeps the current cell, clears the path and sleeps ten ticks,
		/// so Move later finds no step and calls GotToDestination to charge.
		/// </summary>
		private void GetNextDestinationShop()
		{
			Shop newDest = null;
			
			switch (MinimalistState)
			{
				case MinimalistState.Entering:
					newDest = GetClosestEntrance();
					break;
				case MinimalistState.LookingForFood:
					newDest = GetFoodPlace();
					break;
				case MinimalistState.LookingForElectronics:
					newDest = GetElectronicsPlace();
					break;
				case MinimalistState.LookingForClothes:
					newDest = GetClothingPlace();
					break;
				case MinimalistState.Exiting:
					newDest = GetExitPlace();
					break;
				case MinimalistState.Follow:
					newDest = GetFollowingShop();
					break;
				case MinimalistState.Laundering:
				case MinimalistState.Eating:
				case MinimalistState.Clothing:
				case MinimalistState.Electronicing:
					_destinationShop = CurrentShop;
					transitionSteps = new ArrayList();
					sleep = 10;
					return;
			}
			
			// A null result leaves the destination null, which GotToDestination's loop counts as a
			// denial.
			_destinationShop = newDest;
			
			if (newDest != null)
				GetTransitionSteps();
		}
		
		private Shop GetExitPlace()
		{
			if (StartingPosition != null)
				return StartingPosition;
			Kill();
			return null;
		}
		
		/// <summary>
		/// A follower heads for the cell below her destination, or above it if there is none. If
		/// she is headed for clothing, it heads instead for the floor nearest her destination that
		/// borders a clothing cell. The result is null if she has no destination or no such floor
		/// exists.
		/// </summary>
		private Shop GetFollowingShop()
		{
			if (Girlfriend.DestinationShop == null)
				return null;
			
			if (Girlfriend.DestinationShop.ShopType != ShopType.Clothing)
			{
				//follow her dude
				if (Girlfriend.DestinationShop.DownShop != null)
					return Girlfriend.DestinationShop.DownShop;
				else
					return Girlfriend.DestinationShop.UpShop;
			}
			//girlfriend is shopping for clothes, find closest floor to her destination clothes
			Shop closestFloor = null;
			// The 9001 start caps the search; floors at that distance or more are never chosen.
			double minD = 9001;
			foreach (Shop s in Game.Mall.ShopsInMall)
			{
				if (s.ShopType != ShopType.Floor)
					continue;
				
				double d = Game.DistanceFrom(Girlfriend.DestinationShop.Position, s.Position);
				// Adjacency is tested only for floors closer than the best so far, so the result
				// is the nearest qualifying floor.
				if (d < minD)
				{
					bool foundEnt = false;
					//see if this floor is next to a clothing shop
					if (s.LeftShop != null && s.LeftShop.ShopType == ShopType.Clothing)
					{
						foundEnt = true;
					}
					else if (s.RightShop != null && s.RightShop.ShopType == ShopType.Clothing)
					{
						foundEnt = true;
					}
					else if (s.UpShop != null && s.UpShop.ShopType == ShopType.Clothing)
					{
						foundEnt = true;
					}			
					else if (s.DownShop != null && s.DownShop.ShopType == ShopType.Clothing)
					{
						foundEnt = true;
					}
				    if (foundEnt)
				    {
						minD = d;
						closestFloor = s;
					}
				}
			}
			return closestFloor;
		}
		
		/// <summary>
		/// Collects food cells whose four neighbours are all food and that lie at least 30 from
		/// every visited food cell, then picks one uniformly at random; null when none qualify.
		/// </summary>
		private Shop GetFoodPlace()
		{
			ArrayList possibleQueryShops = new ArrayList();
			
			foreach (Shop queryShop in Game.Mall.ShopsInMall)
			{
				if (queryShop.ShopType != ShopType.Food)
					continue;
				
				// Counts same-type neighbours, 0 to 4; e.g. a food cell with food left, right and
				// above but floor below scores 3 and is rejected.
				int roomier = 0;
				if (queryShop.LeftShop != null && queryShop.LeftShop.ShopType == ShopType.Food)
					roomier++;
				if (queryShop.RightShop != null && queryShop.RightShop.ShopType == ShopType.Food)
					roomier++;
				if (queryShop.UpShop != null && queryShop.UpShop.ShopType == ShopType.Food)
					roomier++;
				if (queryShop.DownShop != null && queryShop.DownShop.ShopType == ShopType.Food)
					roomier++;
				
				if (roomier > 3 && IsNotNearVisitedShop(queryShop, 30))
				{
					possibleQueryShops.Add(queryShop);
					if (roomier > 6)
						possibleQueryShops.Add(queryShop);				
				}
			}
			
			if (possibleQueryShops.Count > 0)
			{
				int randomSelect = random.Next(possibleQueryShops.Count);
				return (Shop)possibleQueryShops[randomSelect];
			}
			else
				return null;
		}
		
		/// <summary>
		/// Same rule as GetFoodPlace, applied to electronics cells.
		/// </summary>
		private Shop GetElectronicsPlace()
		{
			ArrayList possibleQueryShops = new ArrayList();

			foreach (Shop queryShop in Game.Mall.ShopsInMall)
			{
				if (queryShop.ShopType != ShopType.Electronics)
					continue;
				
				int roomier = 0;
				if (queryShop.LeftShop != null && queryShop.LeftShop.ShopType == ShopType.Electronics)
					roomier++;
				if (queryShop.RightShop != null && queryShop.RightShop.ShopType == ShopType.Electronics)
					roomier++;
				if (queryShop.UpShop != null && queryShop.UpShop.ShopType == ShopType.Electronics)
					roomier++;
				if (queryShop.DownShop != null && queryShop.DownShop.ShopType == ShopType.Electronics)
					roomier++;

				if (roomier > 3 && IsNotNearVisitedShop(queryShop, 30))
				{
					possibleQueryShops.Add(queryShop);
					if (roomier > 6)
						possibleQueryShops.Add(queryShop);
				}
			}
			
			if (possibleQueryShops.Count > 0)
			{
				int randomSelect = random.Next(possibleQueryShops.Count);
				return (Shop)possibleQueryShops[randomSelect];
			}
			else
				return null;
		}
		
		private Shop GetClothingPlace()
		{
			ArrayList possibleQueryShops = new ArrayList();

			foreach (Shop queryShop in Game.Mall.ShopsInMall)
			{
				if (queryShop.ShopType != ShopType.Clothing)
					continue;
				
				int roomier = 0;
				if (queryShop.LeftShop != null && queryShop.LeftShop.ShopType == ShopType.Clothing)
					roomier++;
				if (queryShop.RightShop != null && queryShop.RightShop.ShopType == ShopType.Clothing)
					roomier++;
				if (queryShop.UpShop != null && queryShop.UpShop.ShopType == ShopType.Clothing)
					roomier++;
				if (queryShop.DownShop != null && queryShop.DownShop.ShopType == ShopType.Clothing)
					roomier++;
				
				// Clothing is looser: three of four clothing neighbours suffice, and a male needs
				// only 20 clearance from visited clothing cells against 30 for a female.
				if (roomier > 2)
				{
					if (IsNotNearVisitedShop(queryShop, Type == MinimalistType.Male ? 20 : 30))
					{
						possibleQueryShops.Add(queryShop);
						if (roomier > 5)
							possibleQueryShops.Add(queryShop);
					}
				}
			}
			
			if (possibleQueryShops.Count > 0)
			{
				int randomSelect = random.Next(possibleQueryShops.Count);
				return (Shop)possibleQueryShops[randomSelect];
			}
			else
				return null;
		}
		
		/// <summary>
		/// True when no visited shop of the same type lies strictly closer than distance, and true
		/// for an empty history; shops of other types never block.
		/// </summary>
		private bool IsNotNearVisitedShop(Shop queryShop, int distance)
		{
			foreach (Shop visitedShop in ShopsBeenTo)
			{
				if (visitedShop.ShopType != queryShop.ShopType)
					continue;
				
				if (Game.DistanceFrom(visitedShop.Position, queryShop.Position) < distance)
					return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Rolls 0-9 for the next goal. Female: 0-6 clothes, 8-9 food, and 7 goes to the exit
		/// check. Male: 0-4 electronics, 5-7 food, 9 clothes, 8 exits.
		/// </summary>
		private MinimalistState WhatToDo()
		{
			int randomSelect;
			switch (Type)
			{
				case MinimalistType.Female:
					randomSelect = random.Next(10);
					
					if (randomSelect < 7)
					{
						return MinimalistState.LookingForClothes;
					}
					
					else if (randomSelect == 8 || randomSelect == 9)
					{
						return MinimalistState.LookingForFood;
					}
					
					else 
					{
						if (deniedCount < 3 && ShopsBeenTo.Count < 5)
							return MinimalistState.Exiting;
						else
							return MinimalistState.LookingForClothes;
					}
				
				case MinimalistType.Male:
					randomSelect = random.Next(10);
					
					if (randomSelect < 5)
					{
						return MinimalistState.LookingForElectronics;
					}
					
					if (randomSelect > 4 && randomSelect < 8)
					{
						return MinimalistState.LookingForFood;
					}
			
					if (randomSelect == 9)
					{
						return MinimalistState.LookingForClothes;
					}					
					
					return MinimalistState.Exiting;
			}
			return MinimalistState.Exiting;
		}
		
		
		/// <summary>
		/// Maps the finished state to the next one. New, Angry and Exiting override everything.
		/// Alone, finishing a search starts the matching shopping state and finishing shopping
		/// rolls WhatToDo, though a female stays on clothes; other states yield Laundering. With a
		/// Girlfriend the answer is Follow unless she is Exiting.
		/// </summary>
		private MinimalistState GetNextState(MinimalistState lastState)
		{
			if (lastState == MinimalistState.New)
				return MinimalistState.Entering;
			
			if (lastState == MinimalistState.Angry)
				return MinimalistState.Exiting;

			if (lastState == MinimalistState.Exiting)
				return MinimalistState.Exiting;
			
			if (Girlfriend == null)
			{
				if (lastState == MinimalistState.Entering ||
				    lastState == MinimalistState.Eating ||
				    lastState == MinimalistState.Electronicing ||
				    lastState == MinimalistState.Laundering)
					return WhatToDo();		
	
				if (lastState == MinimalistState.Clothing)
				{
					if (Type == MinimalistType.Female)
					{
						return MinimalistState.LookingForClothes;						
					}
					else
					{
						return WhatToDo();						
					}
				}
					
				if (lastState == MinimalistState.LookingForClothes)
				{
					return MinimalistState.Clothing;
				}
					
				if (lastState == MinimalistState.LookingForElectronics)
				{
					return MinimalistState.Electronicing;
				}
				
				if (lastState == MinimalistState.LookingForFood)
				{
					return MinimalistState.Eating;
				}
			}
			else
			{
				if (Girlfriend.MinimalistState == MinimalistState.Exiting)
					return MinimalistState.Exiting;
				
				return MinimalistState.Follow;
			}
			
			return MinimalistState.Laundering;
		}
		
		/// <summary>
		/// Finds the nearest floor, measured from the sprite's pixel position, that touches a
		/// Nothing cell; null if there is none.
		/// </summary>
		private Shop GetClosestEntrance()
		{
			//find closest floor to entrance
			Shop closestEntrance = null;
			double minD = 9001;
			double d;
			foreach (Shop s in Game.Mall.ShopsInMall)
			{
				if (s.ShopType != ShopType.Floor)
					continue;
				
				d = Game.DistanceFrom(Position, s.Position);
				if (d < minD)
				{
					//see if this floor is next to an entrance
					bool foundEnt = false;
					if (s.LeftShop != null && s.LeftShop.ShopType == ShopType.Nothing)
					{
						foundEnt = true;
					}
					else if (s.RightShop != null && s.RightShop.ShopType == ShopType.Nothing)
					{
						foundEnt = true;
					}
					else if (s.UpShop != null && s.UpShop.ShopType == ShopType.Nothing)
					{
						foundEnt = true;
					}			
					else if (s.DownShop != null && s.DownShop.ShopType == ShopType.Nothing)
					{
						foundEnt = true;
					}
				    if (foundEnt)
				    {
						minD = d;
						closestEntrance = s;
					}
				}
			}
			return closestEntrance;
		}
		
		/// <summary>
		/// The current cell's type is always allowed, which lets a shopper walk out of a region its
		/// state would bar. A follower is kept out of clothing unless already standing on it.
		/// Otherwise each state allows Nothing, Floor and its own shop type, Laundering allows only
		/// the current type, Follow defers to the Girlfriend, and other states reach the throw.
		/// </summary>
		public bool CanEnter(Shop shop)
		{
			if (shop.ShopType == CurrentShop.ShopType)
				return true;
			
			//followers don't go into clothing shops
			if (Girlfriend != null && shop.ShopType == ShopType.Clothing)
				return false;
			
			switch (MinimalistState)
			{
				case MinimalistState.Entering:
				case MinimalistState.Exiting:
					if (shop.ShopType == ShopType.Nothing || shop.ShopType == ShopType.Floor)
						return true;
					else 
						return false;
				case MinimalistState.Eating:
				case MinimalistState.LookingForFood:
					if (shop.ShopType == ShopType.Nothing || shop.ShopType == ShopType.Floor || shop.ShopType == ShopType.Food)
						return true;
					else 
						return false;
				case MinimalistState.Clothing:
				case MinimalistState.LookingForClothes:
					if (shop.ShopType == ShopType.Nothing || shop.ShopType == ShopType.Floor || shop.ShopType == ShopType.Clothing)
						return true;
					else 
						return false;
				case MinimalistState.Electronicing:
				case MinimalistState.LookingForElectronics:
					if (shop.ShopType == ShopType.Nothing || shop.ShopType == ShopType.Floor || shop.ShopType == ShopType.Electronics)
						return true;
					else 
						return false;
				case MinimalistState.Laundering:
					return false;
				case MinimalistState.Follow:
					return Girlfriend.CanEnter(shop);
			}
			throw new Exception("set CanEnter for: " + MinimalistState);
		}
		
		
		
		
		
		
		/// <summary>
		/// Plans an A* path over grid cells, using pixel coordinates divided by 10, from the
		/// current cell to the destination, and stores it in transitionSteps.
		/// </summary>
		private void GetTransitionSteps()
		{
			// Do the A* stuff.
			ArrayList stepList = new ArrayList();

			// Create the goal node.
			Node goalNode = new Node(null, null, 1, DestinationShop.X / 10, DestinationShop.Y / 10);
			Node startNode = new Node(null, goalNode, 1, CurrentShop.X / 10, CurrentShop.Y / 10);
			
			SortedCostNodeList openList = new SortedCostNodeList();
			SortedCostNodeList closedList = new SortedCostNodeList();
			
			// Map.getMap reads this static, so it must point at this shopper before the search to
			// judge cells by its CanEnter rules.
			Map.CurrentMinimalist = this;
			
			openList.push(startNode);
			
			// SortedCostNodeList keeps nodes in NodeComparer order, so pop returns the first node
			// in that order.
			while (openList.Count > 0)
			{
				Node checkNode = openList.pop();
				if (checkNode.isMatch(goalNode))
				{
					// We have arrived at the goal node ... tie off the goal node's parentNode
					goalNode.parentNode = checkNode.parentNode;
					break;
				}
				
				ArrayList successors = checkNode.GetSuccessors();
				foreach (Node n in successors)
				{
					int onOpenList = openList.IndexOf(n);
					
					if (onOpenList >= 0)
					{
						// Check if the node on open list has a lower cost then the checkNode. If it does, then
						// don't bother to update and continue with successor.
						Node node = openList.NodeAt(onOpenList);
						
						if (node.CompareTo(checkNode) <= 0)
							continue;
					}					
					
					int onClosedList = closedList.IndexOf(n);
					
					if (onClosedList >= 0)
					{
						// Check if the node on closed list has a lower cost then the checkNode. If it does, then
						// don't bother to update and continue with successor.
						Node node = closedList.NodeAt(onClosedList);
						
						if (node.CompareTo(checkNode) <= 0)
							continue;
					}
					
					// Old copies of the cell are dropped from both lists before the new node is
					// pushed, so a cell is not held twice.
					if (onOpenList != -1)
						openList.RemoveAt(onOpenList);
					
					if (onClosedList != -1)
						closedList.RemoveAt(onClosedList);
					
					openList.push(n);
				}
				closedList.push(checkNode);
			}
			
			// Reconstruct
			Node current = goalNode;
			// Follows parent links back from the goal, inserting each at the front, so the list
			// runs from the start cell to the goal.
			while (current != null)
			{
				stepList.Insert(0, current);
				current = current.parentNode;
			}
			
			transitionSteps = stepList;
		}
		
		private Shop IntransitShop
		{
			get
			{
				// Converts the first step's cell indices back to the shop in that cell; null when
				// the path is empty.
				if (transitionSteps.Count > 0)
				{
					Node firstNode = (Node) transitionSteps[0];
					return this.Mall.ShopsArray[firstNode.x, firstNode.y];
				}
				else
					return null;
			}
		}
		
		private int Speed
		{
			get
			{
				// Pixels moved per axis on each Move call.
				return Mall.Speed;
			}
		}
	
		/// <summary>
		/// Shows "Ow!" for a primary-button event strictly inside the 10-by-10 box starting at the
		/// sprite's position; a click exactly on its left or top edge is ignored.
		/// </summary>
		public override void Update(MouseButtonEventArgs args)
		{
			if (args == null)
				throw new ArgumentNullException("args");
			if (args.Button == MouseButton.PrimaryButton)
			{
				if (args.X > Position.X)
				{
					if (args.X < Position.X+10)
					{
						if (args.Y > Position.Y)
						{
							if (args.Y < Position.Y+10)
							{
								Game.Mall.AddTextMessage(args.Position, "Ow!", 10, Color.Red, 5);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Runs on each tick; any pause from sleep is served first, and then, with a destination
		/// set, the sprite moves toward the first path step.
		/// </summary>
		private void Move()
		{
			if (sleep > 0)
			{
				sleep--;
				return;
			}
				
				//dont bothering pathing if at destination shop
				if (_destinationShop != null)
				{
					//pathing
					if (IntransitShop == null || !CanEnter(IntransitShop))
					{
						// Both an empty path and a barred next cell lead to GotToDestination
						// choosing the next state and destination.
						GotToDestination();
						return;
					}

					// Reaching the step's exact pixel position refreshes the cached current cell
					// and drops the step, and then the next step is checked the same way.
					if (IntransitShop.X == X && IntransitShop.Y == Y)
					{
						_currentShop =  GetCurrentShop();
						transitionSteps.RemoveAt(0);

						if (IntransitShop  == null || !CanEnter(IntransitShop))
						{
							GotToDestination();
							return;
						}
					}
					
					// The axes move independently, so paths are walked diagonally; e.g. at (100,
					// 50) heading for (110, 40) with Speed 2, the sprite goes to (102, 48).
					int wantedX = X;
					int wantedY = Y;
					if (IntransitShop.X < X)
						wantedX -= Speed;
					else if (IntransitShop.X > X)
						wantedX += Speed;
					if (IntransitShop.Y < Y)
						wantedY -= Speed;
					else if (IntransitShop.Y > Y)
						wantedY += Speed;
					X = wantedX;
					Y = wantedY;
				}
		}
	}
}

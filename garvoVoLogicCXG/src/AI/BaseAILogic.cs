/*
 * Builds the candidate moves and choices an automated player can make in a game played on 5x5
 * flowerbed bitboards, and picks choices by fixed priority rules. Every method reads the player
 * through game.Players[playerId] and that player's two flowerbed slots, where -1 marks an empty
 * slot. The GetAll methods return every option for a prompt and throw when there is none; the
 * Smart methods return one index or flag. The Count methods score adjacency on a bed, and
 * RequestAppropriateAction turns a chosen Move into a message-manager request. Planting
 * enumeration rotates and flips the shared Piece objects while it works and resets them
 * afterwards.
 */
namespace garvoVo.Logic.CXG.AI {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using BaseLogic.Combinatorics;
	using BaseLogic.Tools;
	using Controller;
	using Model;
	using Model.Actions;

	/// <summary>
	/// Holds no fields; the only state involved is the Game, Flowerbed and Piece objects passed in,
	/// and GetAllPlantingPhaseChoices changes piece orientation while it runs.
	/// </summary>
	public static class BaseAILogic {
		/// <summary>
		/// One value type carries every kind of move, and only some fields matter for a given
		/// actionType. For RetractScoringCube, RequestAppropriateAction reads flipped as the
		/// boolean reply and pieceId as the integer reply. Moves built directly by
		/// GetAllPlaceSinglePieceChoices set only flowerbedIndex and startCoordinate.
		/// </summary>
		public struct Move {
			public ActionType actionType;
			public int pieceId;
			public int orientation;
			public bool flipped;
			public int flowerbedIndex;
			public Coordinate startCoordinate;
			public Coordinate nurseryCoordinate;

			/// <summary>
			/// Read only for RefillGardenPath, where it holds one ordering of piece ids.
			/// </summary>
			public int[] intArrayReply;
		}

		/// <summary>
		/// Returns the indices of the three scorer tracks that can still advance: below 16 for
		/// flowerpots and below 8 for plant covers. Tracks holding equal values collapse into the
		/// lowest such index. Example: flowerpot scorers {3,3,16} give [0], because index 1 repeats
		/// index 0 and index 2 is already at 16.
		/// </summary>
		public static List<int> GetAllAdvanceScoringCubeChoices(Game game, Guid playerId, bool flowerpot, int amount) {
			Player player = game.Players[playerId];
			var choices = new List<int>();

			if (flowerpot) {
				for (int i = 0; i < 3; i++) {
					if (player.FlowerpotsScorers[i] < 16) {
						// Don't add the same choice twice.
						bool alreadyPresent = false;
						// Only earlier indices are compared, so when values tie the first index is
						// kept and later ones are dropped.
						for (int checkI = 0; checkI < i; checkI++) {
							if (player.FlowerpotsScorers[checkI] == player.FlowerpotsScorers[i]) {
								alreadyPresent = true;
								break;
							}
						}

						if (!alreadyPresent)
							choices.Add(i);
					}
				}
			} else {
				for (int i = 0; i < 3; i++) {
					if (player.PlantCoversScorers[i] < 8) {
						// Don't add the same choice twice.
						bool alreadyPresent = false;
						for (int checkI = 0; checkI < i; checkI++) {
							if (player.PlantCoversScorers[checkI] == player.PlantCoversScorers[i]) {
								alreadyPresent = true;
								break;
							}
						}

						if (!alreadyPresent)
							choices.Add(i);
					}
				}
			}

			// Thrown when every track is at its cap, so callers must not ask for an advance in
			// that state.
			if (choices.Count == 0) {
				throw new Exception("Returned no choices");
			}

			return choices;
		}

		/// <summary>
		/// Mirrors the advance enumeration with lower bounds instead. A flowerpot track must be
		/// above 1 and a plant cover track above 0, with equal values deduplicated the same way.
		/// Example: plant covers {0,2,2} give [1].
		/// </summary>
		public static List<int> GetAllRetractScoringCubeChoices(Game game, Guid playerId, bool flowerpot, int amount) {
			Player player = game.Players[playerId];
			var choices = new List<int>();
			if (flowerpot) {
				for (int i = 0; i < 3; i++) {
					if (player.FlowerpotsScorers[i] > 1) {
						// Don't add the same choice twice.
						bool alreadyPresent = false;
						for (int checkI = 0; checkI < i; checkI++) {
							if (player.FlowerpotsScorers[checkI] == player.FlowerpotsScorers[i]) {
								alreadyPresent = true;
								break;
							}
						}

						if (!alreadyPresent)
							choices.Add(i);
					}
				}
			} else {
				for (int i = 0; i < 3; i++) {
					if (player.PlantCoversScorers[i] > 0) {
						// Don't add the same choice twice.
						bool alreadyPresent = false;
						for (int checkI = 0; checkI < i; checkI++) {
							if (player.PlantCoversScorers[checkI] == player.PlantCoversScorers[i]) {
								alreadyPresent = true;
								break;
							}
						}

						if (!alreadyPresent)
							choices.Add(i);
					}
				}
			}

			if (choices.Count == 0) {
				throw new Exception("Returned no choices");
			}

			return choices;
		}

		/// <summary>
		/// Both scoring types are always offered, in the order true then false.
		/// </summary>
		public static List<bool> GetAllScoringTypeChoices(Game game, Guid playerId) {
			return new List<bool>() {true, false};
		}

		/// <summary>
		/// Collects the slots that hold a bed and whose bed CheckIfFlowerbedIsFilled reports as
		/// filled. The check below allows only the case where both qualify, so a successful call
		/// always returns [0,1].
		/// </summary>
		public static List<int> GetAllChooseFlowerbedToScoreChoices(Game game, Guid playerId) {
			Player player = game.Players[playerId];
			var choices = new List<int>();

			for (int i = 0; i < 2; i++) {
				if (player.FlowerbedsIds[i] != -1) {
					if (FlowerbedController.CheckIfFlowerbedIsFilled(game.AllFlowerbeds[player.FlowerbedsIds[i]])) {
						choices.Add(i);
					}
				}
			}

			if (choices.Count < 2) {
				throw new Exception("Should only be called when player filled both");
			}

			return choices;
		}

		public static List<bool> GetAllOptionalChoices(Game game, Guid playerId) {
			return new List<bool>() {true, false};
		}

		/// <summary>
		/// A single piece is a place with at least one neighbor.
		/// </summary>
		/// <param name="game">The game</param>
		/// <param name="playerId">The player's Id</param>
		/// <param name="restrictSingles">Whether or not we absolutely require a surrounding.</param>
		/// <returns>The move to put a single piece in somewhere.</returns>
		public static List<Move> GetAllPlaceSinglePieceChoices(Game game, Guid playerId, bool restrictSingles, int singleThreshold) {
			// Works through each assigned bed and gathers start cells in tiers. If the lowest tier
			// has a hit, it adds one move and goes to the next bed. Otherwise it enumerates every
			// cell of the first non-empty set among: the wider neighbour set, the fallback set,
			// and all free cells.
			Player player = game.Players[playerId];
			var choices = new List<Move>();

			for (int i = 0; i < 2; i++) {
				if (player.FlowerbedsIds[i] != -1) {
					Flowerbed flowerbed = game.AllFlowerbeds[player.FlowerbedsIds[i]];
					// When restrictSingles is false, every assigned bed is considered whatever its
					// fill count.
					if (!restrictSingles || AllowSinglePlacements(flowerbed, singleThreshold)) {
						uint spotsToPlace;
						if (flowerbed.Darkside) {
							// Free cells are those neither occupied nor holding a base flowerpot
							// or plant cover on the side the bed currently shows.
							spotsToPlace = (~(flowerbed.OccupiedBB | flowerbed.DarkSideBaseFlowerpotsBB | flowerbed.DarkSideBasePlantCoversBB)).bb;
						} else {
							spotsToPlace = (~(flowerbed.OccupiedBB | flowerbed.LightSideBaseFlowerpotsBB | flowerbed.LightSideBasePlantCoversBB)).bb;
						}

						uint potentialStarts = BB5x5.Singletons(flowerbed.OccupiedBB); // Locations with a hard neighbor
						potentialStarts &= spotsToPlace;

						// If there are locations with a hard neighbor, pick from them. This preferenece is fine since we know that single pieces can be added to the tile.
						if (potentialStarts > 0) {
							// Only one move is produced in this tier: the cell bitscan returns.
							// Bit index i maps to x = i % 5 and y = i / 5, so index 7 becomes
							// (2,1).
							int singleLocation = BB5x5.bitscan(potentialStarts);
							choices.Add(new Move() {
								flowerbedIndex = i, startCoordinate = new Coordinate(singleLocation % 5, singleLocation / 5)
							});
							// Skips the broader enumeration below for this bed only; the outer
							// loop still visits the other slot.
							continue;
						}

						// Otherwise, there might be some other neighbors (wire fence or existing pieces.)
						potentialStarts = BB5x5.Singletons(flowerbed.OccupiedBB | (flowerbed.Darkside ? flowerbed.DarkSideBasePlantCoversBB : flowerbed.LightSideBasePlantCoversBB));
						potentialStarts &= spotsToPlace;

						if (potentialStarts > 0) {
							spotsToPlace = potentialStarts;
						} else {
							// This fallback feeds Singletons the complement of the free set. If it
							// is empty as well, spotsToPlace keeps every free cell from the start
							// of the method.
							potentialStarts = BB5x5.Singletons(~new BB5x5(spotsToPlace)); // And bring ALL the tiles.
							if (potentialStarts > 0) {
								spotsToPlace = potentialStarts;
							}
						}

						// Emits one move per set bit, lowest index first as bitscan returns them.
						while (spotsToPlace != 0) {
							int singleLocation = BB5x5.bitscan(spotsToPlace);
							choices.Add(new Move() {
								flowerbedIndex = i, startCoordinate = new Coordinate(singleLocation % 5, singleLocation / 5)
							});
							// Clears the lowest set bit, for example 0b1010 becomes 0b1000, so the
							// loop ends after one pass per bit.
							spotsToPlace &= spotsToPlace - 1;
						}
					}
				}
			}

			// A restricted call may legitimately return an empty list; only an unrestricted call
			// with no cell at all is treated as an error.
			if (choices.Count == 0 && !restrictSingles) {
				throw new Exception("Returned no choices");
			}

			return choices;
		}

		/// <summary>
		/// Shuffles the caller's array in place and returns that same array. Each position n is
		/// swapped with an index drawn from rng.Next over the whole length, not only over the
		/// remaining positions.
		/// </summary>
		public static int[] GetRandomRefillGarden(int[] pieceIds, CoreClrRandom rng) {
			for (int n = 0; n < pieceIds.Count(); n++) {
				// Count() is recomputed on every pass but stays equal to the array length, because
				// swaps never change the size.
				int k = rng.Next(pieceIds.Count());
				int temp = pieceIds[k];
				pieceIds[k] = pieceIds[n];
				pieceIds[n] = temp;
			}

			return pieceIds;
		}

		/// <summary>
		/// Produces one RefillGardenPath move per ordering yielded by Permutations. Three pieces
		/// give 3! = 6 moves and four give 24, so the list grows factorially.
		/// </summary>
		public static List<Move> GetAllRefillGardenChoices(int[] pieceIds) {
			var choices = new List<Move>();
			var perms = new Permutations<int>(pieceIds.ToList()).ToList();
			if (perms.Count == 0) {
				throw new Exception("Returned no choices");
			}

			foreach (var perm in perms) {
				choices.Add(new Move() {
					actionType = ActionType.RefillGardenPath, intArrayReply = perm.ToArray()
				});
			}

			return choices;
		}

		/// <summary>
		/// Gathers Ramble, PlacePiece, PlaceCat and PlaceFlowerpot moves for the current turn.
		/// Piece moves come from testing every orientation and offset against both beds.
		/// Single-cell moves come from GetAllPlaceSinglePieceChoices, and cat moves are added even
		/// after a piece was placed this turn.
		/// </summary>
		public static List<Move> GetAllPlantingPhaseChoices(Game game, Guid playerId, bool restrictSingles, int singleThreshold, bool nocats = false) {
			Player player = game.Players[playerId];
			var choices = new List<Move>();

			var piecesIDs = NurseryController.GetPiecesFromCurrentGardnerPos(game.Nursery);
			// Ramble is offered only if cats are allowed and owned, no ramble happened yet, the
			// garden path is non-empty, and fewer than four pieces sit at the gardener position.
			if (!nocats && !game.Rambled && player.Cats > 0 && game.GardenPath.Count > 0 && piecesIDs.Count < 4) {
				choices.Add(new Move() {
					actionType = ActionType.Ramble
				});
			}

			if (!game.Placed) {
				foreach (int piecesID in piecesIDs) {
					Piece piece = game.AllPieces[piecesID];
					Coordinate nurseryCoord = NurseryController.GetFlowerCoordinate(game.Nursery, piece.ID);
					// Starts from orientation 0, unflipped, so the loop counters and the piece's
					// own state can be compared step by step.
					PieceController.ResetOrientation(piece);

					for (int flipStatus = 0; flipStatus < (piece.flippable ? 2 : 1); flipStatus++) {
						for (int rotStatus = 0; rotStatus < 4; rotStatus++) {
							// This check relies on each turn moving Orientation by exactly one
							// step and four turns returning it to 0. If the Piece turning rules
							// change, enumeration throws here instead of emitting moves with the
							// wrong orientation.
							if (piece.Orientation != rotStatus || flipStatus != (piece.Flipped ? 1 : 0)) {
								throw new Exception("Orientation doesn't match");
							}

							// Rotations at or beyond maxRotations are still turned through but not
							// tried. With maxRotations 2, only rotations 0 and 1 produce moves,
							// which avoids duplicate placements for symmetric pieces.
							if (rotStatus < piece.maxRotations) {
								for (int i = 0; i < 2; i++) {
									if (player.FlowerbedsIds[i] != -1) {
										Flowerbed flowerbed = game.AllFlowerbeds[player.FlowerbedsIds[i]];
										for (int xOffset = piece.MinXByOrientation[rotStatus, flipStatus]; xOffset <= piece.MaxXByOrientation[rotStatus, flipStatus]; xOffset++) {
											for (int yOffset = piece.MinYByOrientation[rotStatus, flipStatus]; yOffset <= piece.MaxYByOrientation[rotStatus, flipStatus]; yOffset++) {
												Coordinate startCoordinate = new Coordinate(xOffset, yOffset);
												// The offset ranges come from the piece's
												// per-orientation bounds. Each coordinate PlacePiece
												// accepts becomes a move that also records where the
												// piece sits in the nursery.
												if (FlowerbedController.PlacePiece(flowerbed, piece, startCoordinate, true)) {
													choices.Add(new Move() {
														actionType = ActionType.PlacePiece,
														pieceId = piece.ID,
														orientation = rotStatus,
														flipped = (flipStatus == 1),
														startCoordinate = startCoordinate,
														flowerbedIndex = i, nurseryCoordinate = nurseryCoord
													});
												}
											}
										}
									}
								}
							}

							// A flipped piece turns the other way so that Orientation still counts
							// up 0..3, matching rotStatus on the next pass.
							if (piece.Flipped) {
								PieceController.TurnCounterClockwise(piece);
							} else {
								PieceController.TurnClockwise(piece);
							}
						}

						// Flip runs even for non-flippable pieces after their single pass; the
						// reset below restores the starting state either way.
						PieceController.Flip(piece);
					}

					PieceController.ResetOrientation(piece);
				}
			}

			// Single collection code.
			if (restrictSingles && choices.Count == 0) {
				// Any move already collected counts here, including Ramble. So the single-cell
				// restriction is lifted only when nothing at all was found.
				restrictSingles = false;
			}

			List<Move> singleChoices = GetAllPlaceSinglePieceChoices(game, playerId, restrictSingles, singleThreshold);

			// These also apply single collections.
			if (!nocats && player.Cats > 0) {
				// Each single-cell spot becomes a PlaceCat move, and this does not depend on
				// game.Placed.
				foreach (Move singleChoice in singleChoices) {
					choices.Add(new Move() {
						actionType = ActionType.PlaceCat, startCoordinate = singleChoice.startCoordinate, flowerbedIndex = singleChoice.flowerbedIndex
					});
				}
			}

			// Flowerpot placement shares the single-cell spots but, like tile placement, is
			// offered only before a placement this turn.
			if (!game.Placed) {
				foreach (Move singleChoice in singleChoices) {
					choices.Add(new Move() {
						actionType = ActionType.PlaceFlowerpot, startCoordinate = singleChoice.startCoordinate, flowerbedIndex = singleChoice.flowerbedIndex
					});
				}
			}

			if (choices.Count == 0) {
				throw new Exception("Returned no choices");
			}

			return choices;
		}

		/// <summary>
		/// Counts the piece's contacts with occupied cells, one per shifted direction. A piece cell
		/// with two occupied neighbours therefore adds 2.
		/// </summary>
		public static int CountWeightedHardTouches(BB5x5 piece, Flowerbed bed) {
			int sum = 0;
			sum += BB5x5.bitcount(piece & BB5x5.ShiftDown(bed.OccupiedBB));
			sum += BB5x5.bitcount(piece & BB5x5.ShiftUp(bed.OccupiedBB));
			sum += BB5x5.bitcount(piece & BB5x5.ShiftLeft(bed.OccupiedBB));
			sum += BB5x5.bitcount(piece & BB5x5.ShiftRight(bed.OccupiedBB));
			// Board edges count as hard contacts too, one per edge mask. A piece cell lying in two
			// masks adds 2, so an isolated cell in such a spot scores 2.
			sum += BB5x5.bitcount(piece.bb & BB5x5.TOP_ROW);

			sum += BB5x5.bitcount(piece.bb & BB5x5.BOTTOM_ROW);
			sum += BB5x5.bitcount(piece.bb & BB5x5.RIGHT_SIDE);
			sum += BB5x5.bitcount(piece.bb & BB5x5.LEFT_SIDE);
			return sum;
		}

		/// <summary>
		/// Counts contacts with base flowerpot and plant cover cells that are not yet occupied, for
		/// the side the bed shows. Edges add nothing here.
		/// </summary>
		public static int CountWeightedSoftTouches(BB5x5 piece, Flowerbed bed) {
			int sum = 0;
			BB5x5 flowerpots;
			BB5x5 plantCovers;
			if (bed.Darkside) {
				// Occupied markers are masked out, so covered markers no longer count as soft
				// contacts.
				flowerpots = bed.DarkSideBaseFlowerpotsBB & ~bed.OccupiedBB;
				plantCovers = bed.DarkSideBasePlantCoversBB & ~bed.OccupiedBB;
			} else {
				flowerpots = bed.LightSideBaseFlowerpotsBB & ~bed.OccupiedBB;
				plantCovers = bed.LightSideBasePlantCoversBB & ~bed.OccupiedBB;
			}

			sum += BB5x5.bitcount(piece & BB5x5.ShiftDown(flowerpots));
			sum += BB5x5.bitcount(piece & BB5x5.ShiftUp(flowerpots));
			sum += BB5x5.bitcount(piece & BB5x5.ShiftLeft(flowerpots));
			sum += BB5x5.bitcount(piece & BB5x5.ShiftRight(flowerpots));

			sum += BB5x5.bitcount(piece & BB5x5.ShiftDown(plantCovers));
			sum += BB5x5.bitcount(piece & BB5x5.ShiftUp(plantCovers));
			sum += BB5x5.bitcount(piece & BB5x5.ShiftLeft(plantCovers));
			sum += BB5x5.bitcount(piece & BB5x5.ShiftRight(plantCovers));

			return sum;
		}

		/// <summary>
		/// Counts contacts with the union of occupied cells and base markers. A neighbour that is
		/// both occupied and a marker counts once per direction, unlike adding the hard and soft
		/// counts.
		/// </summary>
		public static int CountTotalTouches(BB5x5 piece, Flowerbed bed) {
			int sum = 0;
			BB5x5 combinedBB;
			if (bed.Darkside) {
				combinedBB = bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB | bed.OccupiedBB;
			} else {
				combinedBB = bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB | bed.OccupiedBB;
			}

			sum += BB5x5.bitcount(piece & BB5x5.ShiftDown(combinedBB));
			sum += BB5x5.bitcount(piece & BB5x5.ShiftUp(combinedBB));
			sum += BB5x5.bitcount(piece & BB5x5.ShiftLeft(combinedBB));
			sum += BB5x5.bitcount(piece & BB5x5.ShiftRight(combinedBB));

			return sum;
		}

		/// <summary>
		/// Counts, per direction, the free cells that face an occupied cell or the board edge on
		/// that side. A single free cell can add up to 4.
		/// </summary>
		public static int CountHardBorders(Flowerbed bed) {
			int hardBorders = 0;

			// Cells that are empty, and the next cell is occupied.
			if (bed.Darkside) {
				// Both branches differ only in which side's base markers define a free cell.
				hardBorders = BB5x5.bitcount(~(bed.OccupiedBB | bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB).bb &
				                             (BB5x5.ShiftDown(bed.OccupiedBB).bb | BB5x5.TOP_ROW));
				hardBorders += BB5x5.bitcount(~(bed.OccupiedBB | bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB).bb &
				                              (BB5x5.ShiftUp(bed.OccupiedBB).bb | BB5x5.BOTTOM_ROW));
				hardBorders += BB5x5.bitcount(~(bed.OccupiedBB | bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB).bb &
				                              (BB5x5.ShiftLeft(bed.OccupiedBB).bb | BB5x5.RIGHT_SIDE));
				hardBorders += BB5x5.bitcount(~(bed.OccupiedBB | bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB).bb &
				                              (BB5x5.ShiftRight(bed.OccupiedBB).bb | BB5x5.LEFT_SIDE));
			} else {
				hardBorders = BB5x5.bitcount(~(bed.OccupiedBB | bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB).bb &
				                             (BB5x5.ShiftDown(bed.OccupiedBB).bb | BB5x5.TOP_ROW));
				hardBorders += BB5x5.bitcount(~(bed.OccupiedBB | bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB).bb &
				                              (BB5x5.ShiftUp(bed.OccupiedBB).bb | BB5x5.BOTTOM_ROW));
				hardBorders += BB5x5.bitcount(~(bed.OccupiedBB | bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB).bb &
				                              (BB5x5.ShiftLeft(bed.OccupiedBB).bb | BB5x5.RIGHT_SIDE));
				hardBorders += BB5x5.bitcount(~(bed.OccupiedBB | bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB).bb &
				                              (BB5x5.ShiftRight(bed.OccupiedBB).bb | BB5x5.LEFT_SIDE));
			}

			return hardBorders;
		}

		/// <summary>
		/// Counts, per direction, the free cells next to a base marker that is still unoccupied.
		/// Edges are ignored, so this grows only around open markers.
		/// </summary>
		public static int CountSoftBorders(Flowerbed bed) {
			int softBorders = 0;

			// Cells that are empty, and the next cell is occupied.
			if (bed.Darkside) {
				softBorders = BB5x5.bitcount(~(bed.OccupiedBB | bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB) &
				                             BB5x5.ShiftDown(~bed.OccupiedBB & (bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB)));
				softBorders += BB5x5.bitcount(~(bed.OccupiedBB | bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB) &
				                              BB5x5.ShiftUp(~bed.OccupiedBB & (bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB)));
				softBorders += BB5x5.bitcount(~(bed.OccupiedBB | bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB) &
				                              BB5x5.ShiftLeft(~bed.OccupiedBB & (bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB)));
				softBorders += BB5x5.bitcount(~(bed.OccupiedBB | bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB) &
				                              BB5x5.ShiftRight(~bed.OccupiedBB & (bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB)));
			} else {
				softBorders = BB5x5.bitcount(~(bed.OccupiedBB | bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB) &
				                             BB5x5.ShiftDown(~bed.OccupiedBB & (bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB)));
				softBorders += BB5x5.bitcount(~(bed.OccupiedBB | bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB) &
				                              BB5x5.ShiftUp(~bed.OccupiedBB & (bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB)));
				softBorders += BB5x5.bitcount(~(bed.OccupiedBB | bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB) &
				                              BB5x5.ShiftLeft(~bed.OccupiedBB & (bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB)));
				softBorders += BB5x5.bitcount(~(bed.OccupiedBB | bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB) &
				                              BB5x5.ShiftRight(~bed.OccupiedBB & (bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB)));
			}

			return softBorders;
		}

		/// <summary>
		/// Picks a scorer track by trying rules in order: land exactly on the cap (16 flowerpot, 8
		/// cover); use an empty track; reach at most cap+2 from below the cap; cross 6 (3 for
		/// covers); largest total below the cap; and finally the smallest total. Example:
		/// flowerpots {5,12,15} with amount 4 returns 1, since 12+4 = 16.
		/// </summary>
		public static int SmartScoringCubeChoice(Game game, Guid playerId, bool flowerpot, int amount, int aiPersonality) {
			Player player = game.Players[playerId];

			if (flowerpot) {
				for (int i = 0; i < 3; i++) {
					// Each rule scans indices 0..2 and returns the first match, so ties always go
					// to the lower index.
					if ((player.FlowerpotsScorers[i] + amount) == 16) {
						return i;
					}
				}

				for (int i = 0; i < 3; i++) {
					if (player.FlowerpotsScorers[i] == 0) {
						return i;
					}
				}

				// This rule allows overshooting the cap by up to 2, for example 15+3 = 18, as long
				// as the track was still below 16.
				for (int i = 0; i < 3; i++) {
					if ((player.FlowerpotsScorers[i] + amount) <= 18 && player.FlowerpotsScorers[i] < 16) {
						return i;
					}
				}

				// Picks a track that moves from 6 or less to above 6 with this amount.
				for (int i = 0; i < 3; i++) {
					if ((player.FlowerpotsScorers[i] + amount) > 6 && player.FlowerpotsScorers[i] <= 6) {
						return i;
					}
				}

				// The largest total still under 16 wins, with the first index kept on ties because
				// the comparison is strict.
				int result = -1;
				int largest = -1;
				for (int i = 0; i < 3; i++) {
					if (((player.FlowerpotsScorers[i] + amount) < 16) && (player.FlowerpotsScorers[i] + amount) > largest) {
						largest = player.FlowerpotsScorers[i] + amount;
						result = i;
					}
				}

				if (result > -1) {
					return result;
				}

				// Reached only when every total is 16 or more. Example: {14,15,16} with amount 5
				// gives totals 19, 20, 21, so index 0 is returned.
				result = -1;
				largest = 99;
				for (int i = 0; i < 3; i++) {
					if ((player.FlowerpotsScorers[i] + amount) < largest) {
						largest = player.FlowerpotsScorers[i] + amount;
						result = i;
					}
				}

				return result;
			}

			// The plant cover branch repeats the flowerpot rules with cap 8, overshoot limit 9 and
			// crossing point 3.
			for (int i = 0; i < 3; i++) {
				if ((player.PlantCoversScorers[i] + amount) == 8) {
					return i;
				}
			}

			for (int i = 0; i < 3; i++) {
				if (player.PlantCoversScorers[i] == 0) {
					return i;
				}
			}

			for (int i = 0; i < 3; i++) {
				if ((player.PlantCoversScorers[i] + amount) <= 9 && player.PlantCoversScorers[i] < 8) {
					return i;
				}
			}

			for (int i = 0; i < 3; i++) {
				if ((player.PlantCoversScorers[i] + amount) > 3 && player.PlantCoversScorers[i] <= 3) {
					return i;
				}
			}

			int coverResult = -1;
			int coverBestTotal = -1;
			for (int i = 0; i < 3; i++) {
				if (((player.PlantCoversScorers[i] + amount) < 8) && (player.PlantCoversScorers[i] + amount) > coverBestTotal) {
					coverBestTotal = player.PlantCoversScorers[i] + amount;
					coverResult = i;
				}
			}

			if (coverResult > -1) {
				return coverResult;
			}

			int lowestCoverResult = -1;
			coverBestTotal = 99;
			for (int i = 0; i < 3; i++) {
				if ((player.PlantCoversScorers[i] + amount) < coverBestTotal) {
					coverBestTotal = player.PlantCoversScorers[i] + amount;
					lowestCoverResult = i;
				}
			}

			return lowestCoverResult;
		}

		/// <summary>
		/// Chooses which track loses a cube. Any flowerpot track at 7 or 8, or any plant cover
		/// track at exactly 4, is returned at once. Otherwise it picks the smallest track that can
		/// still retract.
		/// </summary>
		public static int SmartRetractCubeChoice(Game game, Guid playerId, bool flowerpot) {
			Player player = game.Players[playerId];

			if (flowerpot) {
				int flowerpotResult = -1;
				int smallestFlowerpot = 99;
				for (int i = 0; i < 3; i++) {
					// The early return happens inside the same loop, so a 7 or 8 at a later index
					// still beats a smaller value seen earlier.
					if (player.FlowerpotsScorers[i] > 6 && player.FlowerpotsScorers[i] <= 8) {
						return i;
					}

					if ((player.FlowerpotsScorers[i] < smallestFlowerpot) && (player.FlowerpotsScorers[i] > 1)) {
						smallestFlowerpot = player.FlowerpotsScorers[i];
						flowerpotResult = i;
					}
				}

				// Returns -1 when every flowerpot track is 1 or less.
				return flowerpotResult;
			}

			// Plant covers use the same pattern, with the bound at 0 and the preferred value 4.
			// Result -1 means all are 0.
			int result = -1;
			int smallest = 99;
			for (int i = 0; i < 3; i++) {
				if (player.PlantCoversScorers[i] == 4) {
					return i;
				}

				if (player.PlantCoversScorers[i] < smallest && player.PlantCoversScorers[i] > 0) {
					smallest = player.PlantCoversScorers[i];
					result = i;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns true when any flowerpot track is at 7 or 8. Returns false when a plant cover is
		/// at 4, or when a positive cover doubled is below the smallest flowerpot value above 1.
		/// Otherwise it returns true. Example: flowerpots {2,10,12} and covers {1,0,0} give true,
		/// since 1*2 is not below 2.
		/// </summary>
		public static bool SmartScoringTypeChoice(Game game, Guid playerId) {
			Player player = game.Players[playerId];

			int smallestFlowerpot = 99;
			for (int i = 0; i < 3; i++) {
				if (player.FlowerpotsScorers[i] > 6 && player.FlowerpotsScorers[i] <= 8) {
					return true;
				}

				if ((player.FlowerpotsScorers[i] < smallestFlowerpot) && (player.FlowerpotsScorers[i] > 1)) {
					smallestFlowerpot = player.FlowerpotsScorers[i];
				}
			}

			for (int i = 0; i < 3; i++) {
				if (player.PlantCoversScorers[i] == 4) {
					return false;
				}

				// If no flowerpot is above 1, smallestFlowerpot stays 99, so any positive plant
				// cover makes the result false.
				if (((player.PlantCoversScorers[i] * 2) < smallestFlowerpot) && player.PlantCoversScorers[i] > 0) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Dispatches the move to the matching request on the message manager. Every case except
		/// PlaceCat returns false after sending, and an unrecognised actionType throws.
		/// </summary>
		public static bool RequestAppropriateAction(Game game, Move move, Guid playerId, ICXGMessageManager messageManager) {
			switch (move.actionType) {
				case ActionType.Ramble:
					messageManager.RequestRamble(playerId);
					break;
				case ActionType.PlaceCat:
					// PlaceCat is the only case that returns true.
					messageManager.RequestPlaceCat(playerId, move.startCoordinate, move.flowerbedIndex);
					return true; // Mesasge sent directly here.
				case ActionType.PlaceFlowerpot:
					messageManager.RequestPlaceFlowerpot(playerId, move.startCoordinate, move.flowerbedIndex);
					break;
				case ActionType.PlacePiece:
					messageManager.RequestPlaceFlowerTile(playerId, move.pieceId, move.orientation, move.flipped, move.startCoordinate, move.flowerbedIndex, move.nurseryCoordinate);
					break;
				case ActionType.RefillGardenPath:
					messageManager.RequestCompleteIntegerArray(playerId, move.intArrayReply);
					break;
				case ActionType.RetractScoringCube:
					// The same move shape answers both boolean and integer prompts, so the reply
					// type of the current round decides which field is sent.
					if (game.RoundDescription.ReplyType == ReplyType.Boolean) {
						messageManager.RequestCompleteBoolean(playerId, move.flipped);
					} else {
						messageManager.RequestCompleteInteger(playerId, move.pieceId);
					}

					break;

				default:
					throw new Exception("No move found!");
			}

			return false;
		}

		/// <summary>
		/// A bed qualifies once its occupied cells plus its current side's base markers reach
		/// singleThreshold. With threshold 10, a bed with 9 such cells is refused; a threshold of 0
		/// always allows.
		/// </summary>
		public static bool AllowSinglePlacements(Flowerbed bed, int singleThreshold) {
			if (bed.Darkside) {
				return BB5x5.bitcount(bed.OccupiedBB | bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB) >= singleThreshold;
			}

			return BB5x5.bitcount(bed.OccupiedBB | bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB) >= singleThreshold;
		}
	}
}

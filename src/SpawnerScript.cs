/*
 * Builds an endless run of ground by instantiating floor prefabs one after another, each placed so
 * its start marker meets the previous piece's end marker, then filling the new piece's marker
 * slots with random obstacles. ResetedFloor does one step: it advances the static level every
 * fifth piece, picks a prefab from the opening set, the regular terrain sets or the tunnel
 * continue and end sets by a level-based difficulty tier, and adds a second piece the same way
 * when the first spans under 9 units. currentHeight, lastEnd and startTunnel carry over between
 * calls, so each piece depends on those before it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnerScript : MonoBehaviour
{

    /// <summary>
    /// The running height sum must stay inside these bounds; a drawn piece whose heightChange would
    /// leave them is redrawn.
    /// </summary>
    public Vector2 MinAndMaxHeight; //x = Min, y = Max
    /// <summary>
    /// Must reference a transform before the first ResetedFloor call, which reads its position
    /// directly.
    /// </summary>
    public Transform lastEnd;
    /// <summary>
    /// The opening set is used while prvihNekolikoCounter is not above this, so 3 gives four
    /// opening pieces (counter 0 to 3).
    /// </summary>
    public int prvihNekolikoBroj;
    /// <summary>
    /// Drawn from uniformly for the opening pieces, without any height check.
    /// </summary>
    public FloorScript[] prvihNekolikoTerena;
    /// <summary>
    /// Easy, medium and hard regular terrain; tereni[0] is also the fallback once all three tiers
    /// are closed in a draw loop, even inside a tunnel.
    /// </summary>
    public FloorScript[] tereni;
    public FloorScript[] tereniMedium;
    public FloorScript[] tereniHard;

    /// <summary>
    /// Pieces that keep a tunnel going, in the same three tiers; drawn on about 59% of passes while
    /// startTunnel is set.
    /// </summary>
    public FloorScript[] continueTunnel;
    public FloorScript[] continueTunnelMedium;
    public FloorScript[] continueTunnelHard;

    /// <summary>
    /// Pieces drawn on the other 41% of tunnel passes; startTunnel is cleared only when the piece
    /// placed has typeOfSet TunnelEnd.
    /// </summary>
    public FloorScript[] endTunnel;
    public FloorScript[] endTunnelMedium;
    public FloorScript[] endTunnelHard;

    /// <summary>
    /// Obstacle prefabs per slot type; PopulateWithObsticles matches each slot's tag to one of
    /// these arrays.
    /// </summary>
    public GameObject[] breakObsticle;
    public GameObject[] slideObsticle;
    public GameObject[] jumpObsticle;

    /// <summary>
    /// Sum of heightChange over every piece placed so far, opening pieces included.
    /// </summary>
    float currentHeight = 0;

    /// <summary>
    /// subLevelCounter wraps at 5 and bumps level; the count is taken before the draw, so the fifth
    /// piece counted is already drawn at level 2. Followers of short pieces count too.
    /// </summary>
    int subLevelLimit = 5;
    int subLevelCounter = 0;
    int prvihNekolikoCounter = 0;
    
    /// <summary>
    /// Static so other code can read the current difficulty; reset to 1 in Start because static
    /// values outlive a scene reload.
    /// </summary>
    public static int level = 1;

    /// <summary>
    /// Set by a placed TunnelStart piece and cleared by a placed TunnelEnd piece; while set, draws
    /// come only from the tunnel sets.
    /// </summary>
    bool startTunnel = false;

    void Start()
    {
        level = 1;
    }

    /// <summary>
    /// Pairs an obstacle slot of a piece with its type tag, jump, slide or break.
    /// </summary>
    struct ObsPosition
    {
        public GameObject obsticlePosition;
        public string tip;
    }

    /// <summary>
    /// Each call raises the piece count, draws a prefab, places and scales a copy and fills its
    /// obstacle slots, then repeats all of that once for a follower when the copy is short.
    /// </summary>
    void ResetedFloor()
    {
        // Counts draws in this call across all tiers; it both closes tiers and caps the loop.
        int tempokusaj = 0;
        subLevelCounter++;
        if (subLevelLimit <= subLevelCounter)
        {
            subLevelCounter = 0;
            level++;
        }


        // A closed tier is skipped for the rest of this draw loop; with all three closed,
        // tereni[0] is used.
        bool hardzavrsen = false;
        bool mediumzavrsen = false;
        bool zavrsen = false;

        FloorScript floor;

        if (prvihNekolikoCounter > prvihNekolikoBroj)
        {
            // Redraws until currentHeight plus the piece's heightChange lies within
            // MinAndMaxHeight, or until the draw cap breaks out with the last piece drawn, in
            // range or not.
            do
            {
                if (startTunnel)
                {
                    // Random.Range(0, 100) yields 0 to 99, so 41 to 99 picks a continue piece (59
                    // of 100) and 0 to 40 an end piece.
                    if (Random.Range(0, 100) > 40)
                    {
                        int levelstart = level;
                        int levelend = 0;
                        // Above level 17 the range widens to the last 10 levels.
                        if (level > 7 && level <= 17)
                            levelend = level - 3;
                        else if (level > 17)
                            levelend = level - 10;
                        // The int maximum is excluded, so the roll lies in [levelend, level):
                        // level 1 always gives 0, level 10 gives 7 to 9, level 20 gives 10 to 19.
                        // Up to 7 picks easy, 8 to 17 medium, above that hard, so medium first
                        // appears at level 9.
                        int procentSansa = Random.Range(levelend, levelstart);
                        if (procentSansa <= 7 && !zavrsen)
                        {
                            // tempokusaj is a total over all tiers, so with four continue pieces
                            // the fifth draw of this call, whatever tier it came from, closes the
                            // easy tier.
                            floor = continueTunnel[Random.Range(0, continueTunnel.Length)];
                            tempokusaj++;
                            if (tempokusaj > continueTunnel.Length)
                            {
                                zavrsen = true;
                            }
                        }
                        else if (procentSansa <= 17 && !mediumzavrsen)
                        {
                            // A closed easy tier lets low rolls fall through to medium, and a
                            // closed medium tier sends them to hard, so a tight height range
                            // pushes draws toward harder pieces.
                            floor = continueTunnelMedium[Random.Range(0, continueTunnelMedium.Length)];
                            tempokusaj++;
                            if (tempokusaj > continueTunnelMedium.Length)
                            {
                                mediumzavrsen = true;
                            }
                        }
                        else if (!hardzavrsen)
                        {
                            floor = continueTunnelHard[Random.Range(0, continueTunnelHard.Length)];
                            tempokusaj++;
                            if (tempokusaj > continueTunnelHard.Length)
                            {
                                hardzavrsen = true;
                            }
                        }
                        else
                        {
                            // All tiers closed: tereni[0] is taken and checked against the height
                            // range like any other draw.
                            floor = tereni[0];
                            tempokusaj++;
                        }
                        // Caps draws at one more than the three continue sets together; past it,
                        // the floor last drawn is placed without meeting the height range.
                        if (tempokusaj > (continueTunnelHard.Length + continueTunnel.Length + continueTunnelMedium.Length))
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Same tier draw as the continue branch, over the tunnel end sets.
                        int levelstart = level;
                        int levelend = 0;
                        if (level > 7 && level <= 17)
                            levelend = level - 3;
                        else if (level > 17)
                            levelend = level - 10;
                        int procentSansa = Random.Range(levelend, levelstart);
                        if (procentSansa <= 7 && !zavrsen)
                        {
                            floor = endTunnel[Random.Range(0, endTunnel.Length)];
                            tempokusaj++;
                            if (tempokusaj > endTunnel.Length)
                            {
                                zavrsen = true;
                            }
                        }
                        else if (procentSansa <= 17 && !mediumzavrsen)
                        {
                            floor = endTunnelMedium[Random.Range(0, endTunnelMedium.Length)];
                            tempokusaj++;
                            if (tempokusaj > endTunnelMedium.Length)
                            {
                                mediumzavrsen = true;
                            }
                        }
                        else if (!hardzavrsen)
                        {
                            floor = endTunnelHard[Random.Range(0, endTunnelHard.Length)];
                            tempokusaj++;
                            if (tempokusaj > endTunnelHard.Length)
                            {
                                hardzavrsen = true;
                            }
                        }
                        else
                        {
                            floor = tereni[0];
                            tempokusaj++;
                        }
                        // Each pass rolls continue or end anew, so the cap tested depends on which
                        // branch this pass took.
                        if (tempokusaj > endTunnelHard.Length + endTunnel.Length + endTunnelMedium.Length)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Outside a tunnel the three regular terrain sets are used, with the same
                    // level-based tiers.
                    int levelstart = level;
                    int levelend = 0;
                    if (level > 7 && level <= 17)
                        levelend = level - 3;
                    else if (level > 17)
                        levelend = level - 10;
                    int procentSansa = Random.Range(levelend, levelstart);
                    
                    if (procentSansa <= 7 && !zavrsen)
                    {
                        floor = tereni[Random.Range(0, tereni.Length)];
                        tempokusaj++;
                        if (tempokusaj > tereni.Length)
                        {
                            zavrsen = true;
                        }
                    }
                    else if (procentSansa <= 17 && !mediumzavrsen)
                    {
                        floor = tereniMedium[Random.Range(0, tereniMedium.Length)];
                        tempokusaj++;
                        if (tempokusaj > tereniMedium.Length)
                        {
                            mediumzavrsen = true;
                        }
                    }
                    else if (!hardzavrsen)
                    {
                        floor = tereniHard[Random.Range(0, tereniHard.Length)];
                        tempokusaj++;
                        if (tempokusaj > tereniHard.Length)
                        {
                            hardzavrsen = true;
                        }
                    }
                    else
                    {
                        floor = tereni[0];
                        tempokusaj++;
                    }
                    // Cap for the terrain draw: one more than the three terrain sets together.
                    if (tempokusaj > tereniHard.Length + tereni.Length + tereniMedium.Length)
                    {
                        break;
                    }
                }
            } while (this.currentHeight + floor.heightChange < MinAndMaxHeight.x || this.currentHeight + floor.heightChange > MinAndMaxHeight.y);
        }
        else
        {
            // Opening pieces skip tiers and the height range, yet their heightChange still adds to
            // currentHeight.
            prvihNekolikoCounter++;
            floor = prvihNekolikoTerena[Random.Range(0, prvihNekolikoTerena.Length)];
        }

        // Added only after the loop, so every test in the loop compares against the height before
        // this piece.
        currentHeight += floor.heightChange;

        // The placed piece sets the mode for the next draw, e.g. a TunnelStart makes the next
        // draws tunnel pieces.
        if (floor.typeOfSet == FloorScript.TypeOfSet.TunnelStart)
        { startTunnel = true ; }
        if (floor.typeOfSet == FloorScript.TypeOfSet.TunnelEnd)
        { startTunnel = false; }

        // Stores the running height, this piece included, on the chosen prefab's FloorScript
        // before it is instanced.
        floor.currentHeight = this.currentHeight;
        GameObject newChunk = Instantiate(floor.gameObject) as GameObject;
        // Width divisor from speed: s - 1.32(s - 1). At speed 1 it is 1 (no change); at
        // speed 1.5 it is 0.84, widening the piece by about 19%. Speeds near 1.76 make it 0 or
        // negative.
        float widthDivisor = PlatformerCharacter2D.activeObject.lvlSpeed - (1.32f*(PlatformerCharacter2D.activeObject.lvlSpeed - 1f));
        // Only x is scaled, so heights and the y offsets of the markers stay as authored.
        newChunk.transform.localScale = new Vector3(newChunk.transform.localScale.x / widthDivisor, newChunk.transform.localScale.y, newChunk.transform.localScale.z);
        // Puts the new piece's start point on the previous end; the start offset on x is divided
        // by widthDivisor to match the stretched scale.
        newChunk.transform.position = this.lastEnd.transform.position - new Vector3(newChunk.FloorScript().start.localPosition.x / widthDivisor, newChunk.FloorScript().start.localPosition.y, newChunk.FloorScript().start.localPosition.z);
        // The next placement reads this marker's world position.
        lastEnd = newChunk.FloorScript().end;
        // Obstacles are added after the piece is positioned and are parented to its slots, so they
        // stay on it.
        PopulateWithObsticles(newChunk);

        // A piece spanning under 9 units on x between its start and end markers gets one follower
        // at once, e.g. a span of 6 triggers it and 12 does not; a short follower gets no follower
        // of its own.
        if (Mathf.Abs(newChunk.FloorScript().end.position.x - newChunk.FloorScript().start.position.x) < 9f)
        {
            // Fresh draw count and open tiers for the follower; it also counts toward the level
            // step, so level may rise before its draw.
            tempokusaj = 0;
            subLevelCounter++;
            if (subLevelLimit <= subLevelCounter)
            {
                subLevelCounter = 0;
                level++;
            }


            hardzavrsen = false;
            mediumzavrsen = false;
            zavrsen = false;


            // A follower can itself come from the opening set, which then advances
            // prvihNekolikoCounter as well.
            if (prvihNekolikoCounter > prvihNekolikoBroj)
            {
                // Same redraw loop as above, now tested against the height after the first piece.
                do
                {
                    if (startTunnel)
                    {
                        // Tunnel mode already reflects the first piece, so a TunnelStart first
                        // piece is followed by a tunnel piece.
                        if (Random.Range(0, 100) > 40)
                        {
                            int levelstart = level;
                            int levelend = 0;
                            if (level > 7 && level <= 17)
                                levelend = level - 3;
                            else if (level > 17)
                                levelend = level - 10;
                            // If level just rose for the follower, this roll can reach a higher
                            // tier than the first piece's roll.
                            int procentSansa = Random.Range(levelend, levelstart);
                            if (procentSansa <= 7 && !zavrsen)
                            {
                                floor = continueTunnel[Random.Range(0, continueTunnel.Length)];
                                tempokusaj++;
                                if (tempokusaj > continueTunnel.Length)
                                {
                                    zavrsen = true;
                                }
                            }
                            else if (procentSansa <= 17 && !mediumzavrsen)
                            {
                                floor = continueTunnelMedium[Random.Range(0, continueTunnelMedium.Length)];
                                tempokusaj++;
                                if (tempokusaj > continueTunnelMedium.Length)
                                {
                                    mediumzavrsen = true;
                                }
                            }
                            else if (!hardzavrsen)
                            {
                                floor = continueTunnelHard[Random.Range(0, continueTunnelHard.Length)];
                                tempokusaj++;
                                if (tempokusaj > continueTunnelHard.Length)
                                {
                                    hardzavrsen = true;
                                }
                            }
                            else
                            {
                                floor = tereni[0];
                                tempokusaj++;
                            }
                            if (tempokusaj > (continueTunnelHard.Length + continueTunnel.Length + continueTunnelMedium.Length))
                            {
                                break;
                            }
                        }
                        else
                        {
                            int levelstart = level;
                            int levelend = 0;
                            if (level > 7 && level <= 17)
                                levelend = level - 3;
                            else if (level > 17)
                                levelend = level - 10;
                            int procentSansa = Random.Range(levelend, levelstart);
                            if (procentSansa <= 7 && !zavrsen)
                            {
                                floor = endTunnel[Random.Range(0, endTunnel.Length)];
                                tempokusaj++;
                                if (tempokusaj > endTunnel.Length)
                                {
                                    zavrsen = true;
                                }
                            }
                            else if (procentSansa <= 17 && !mediumzavrsen)
                            {
                                floor = endTunnelMedium[Random.Range(0, endTunnelMedium.Length)];
                                tempokusaj++;
                                if (tempokusaj > endTunnelMedium.Length)
                                {
                                    mediumzavrsen = true;
                                }
                            }
                            else if (!hardzavrsen)
                            {
                                floor = endTunnelHard[Random.Range(0, endTunnelHard.Length)];
                                tempokusaj++;
                                if (tempokusaj > endTunnelHard.Length)
                                {
                                    hardzavrsen = true;
                                }
                            }
                            else
                            {
                                floor = tereni[0];
                                tempokusaj++;
                            }
                            if (tempokusaj > endTunnelHard.Length + endTunnel.Length + endTunnelMedium.Length)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        int levelstart = level;
                        int levelend = 0;
                        if (level > 7 && level <= 17)
                            levelend = level - 3;
                        else if (level > 17)
                            levelend = level - 10;
                        int procentSansa = Random.Range(levelend, levelstart);
                        if (procentSansa <= 7 && !zavrsen)
                        {
                            floor = tereni[Random.Range(0, tereni.Length)];
                            tempokusaj++;
                            if (tempokusaj > tereni.Length)
                            {
                                zavrsen = true;
                            }
                        }
                        else if (procentSansa <= 17 && !mediumzavrsen)
                        {
                            floor = tereniMedium[Random.Range(0, tereniMedium.Length)];
                            tempokusaj++;
                            if (tempokusaj > tereniMedium.Length)
                            {
                                mediumzavrsen = true;
                            }
                        }
                        else if (!hardzavrsen)
                        {
                            floor = tereniHard[Random.Range(0, tereniHard.Length)];
                            tempokusaj++;
                            if (tempokusaj > tereniHard.Length)
                            {
                                hardzavrsen = true;
                            }
                        }
                        else
                        {
                            floor = tereni[0];
                            tempokusaj++;
                        }
                        if (tempokusaj > tereniHard.Length + tereni.Length + tereniMedium.Length)
                        {
                            break;
                        }
                    }
                } while (this.currentHeight + floor.heightChange < MinAndMaxHeight.x || this.currentHeight + floor.heightChange > MinAndMaxHeight.y);
            }
            else
            {
                prvihNekolikoCounter++;
                floor = prvihNekolikoTerena[Random.Range(0, prvihNekolikoTerena.Length)];
            }

            // The follower's height, tunnel mode and placement are handled as for the first piece.
            currentHeight += floor.heightChange;

            if (floor.typeOfSet == FloorScript.TypeOfSet.TunnelStart)
            { startTunnel = true; }
            if (floor.typeOfSet == FloorScript.TypeOfSet.TunnelEnd)
            { startTunnel = false; }

            floor.currentHeight = this.currentHeight;
            newChunk = Instantiate(floor.gameObject) as GameObject;
            widthDivisor = PlatformerCharacter2D.activeObject.lvlSpeed - (1.32f * (PlatformerCharacter2D.activeObject.lvlSpeed - 1f));
            newChunk.transform.localScale = new Vector3(newChunk.transform.localScale.x / widthDivisor, newChunk.transform.localScale.y, newChunk.transform.localScale.z);
            // lastEnd now holds the first piece's end marker, so the follower joins right after
            // it.
            newChunk.transform.position = this.lastEnd.transform.position - new Vector3(newChunk.FloorScript().start.localPosition.x / widthDivisor, newChunk.FloorScript().start.localPosition.y, newChunk.FloorScript().start.localPosition.z);
            lastEnd = newChunk.FloorScript().end;
            PopulateWithObsticles(newChunk);
        }
    }

    /// <summary>
    /// Gathers the piece's jump, slide and break slots, then places obstacles in randomly chosen
    /// slots; the first placement faces a higher bar than later ones, and after each placement the
    /// walk may stop at random.
    /// </summary>
    void PopulateWithObsticles(GameObject world)
    {
        int bookSanchList = Random.Range(level, 100);
        List<ObsPosition> positions = new List<ObsPosition>();

        ObsPosition obsPosition;
        foreach (GameObject jumpObs in world.FloorScript().jumpObsticlePosition)
        {
            obsPosition = new ObsPosition();
            obsPosition.tip = "jump";
            obsPosition.obsticlePosition = jumpObs;
            positions.Add(obsPosition);
        }
        foreach (GameObject slideObs in world.FloorScript().slideObsticlePosition)
        {
            obsPosition = new ObsPosition();
            obsPosition.tip = "slide";
            obsPosition.obsticlePosition = slideObs;
            positions.Add(obsPosition);
        }
        foreach (GameObject breakObst in world.FloorScript().breakObsticlePosition)
        {
            obsPosition = new ObsPosition();
            obsPosition.tip = "break";
            obsPosition.obsticlePosition = breakObst;
            positions.Add(obsPosition);
        }

        // Raises the bar for the first placement only: at level 1 the roll must exceed 71 (28 of
        // 100 values); after a placement it drops to 0 and the bar is 46 (53 of 100). From level
        // 29 on no roll can pass the first bar, so no slot is filled.
        int smanjiGlupost = 25;

        // The bound reads positions.Count, which shrinks with each placement, so each placement
        // also cuts the tries left; e.g. 4 slots with a placement on the first pass leave passes
        // only while i is under 3.
        for (int i = 0; i < positions.Count; i++)
        {
            if (Random.Range(0, 100) > 45 + level + smanjiGlupost)
            {
                smanjiGlupost = 0;
                // The slot used is removed, so no slot gets two obstacles.
                int rand = Random.Range(0, positions.Count);
                
                ObsPosition slot = positions[rand];
                positions.RemoveAt(rand);
                
                if (slot.tip == "jump")
                {
                    GameObject obstacle = Instantiate(jumpObsticle[Random.Range(0, jumpObsticle.Length)]) as GameObject;
                    // Parented to the slot, then zeroed locally, so the obstacle sits exactly on
                    // the marker and moves with the piece.
                    obstacle.transform.parent = slot.obsticlePosition.transform;
                    obstacle.transform.localPosition = Vector3.zero;
                }
                else if (slot.tip == "break")
                {
                    GameObject obstacle = Instantiate(breakObsticle[Random.Range(0, breakObsticle.Length)]) as GameObject;
                    obstacle.transform.parent = slot.obsticlePosition.transform;
                    obstacle.transform.localPosition = Vector3.zero;
                }
                else
                {
                    // Any tag other than jump or break, here slide, uses the slide set.
                    GameObject obstacle = Instantiate(slideObsticle[Random.Range(0, slideObsticle.Length)]) as GameObject;
                    obstacle.transform.parent = slot.obsticlePosition.transform;
                    obstacle.transform.localPosition = Vector3.zero;
                }
                // Stops when no slots remain; otherwise stops at random with odds that grow with
                // level: at level 1 a roll above 44 ends it (55 of 100), and from level 46 every
                // roll does.
                if (positions.Count <= 0)
                    break;
                if (Random.Range(0, 100) > 45 - level)
                    break;
            }
        }
    }
}

/*
 * Generates the offered contracts held in RW_Main.Contracts, keeps them in PlayerPrefs and tells
 * listeners through OnContractsUpdated when they change. One shared instance keeps m_usedRoute, a
 * record of which destinations each aircraft already serves from each hub. That record is built
 * from the player's routes, the player's accepted contracts and the contracts generated here, and
 * CreateContract checks it so no offer reuses an aircraft, hub and destination already in use.
 * LoadContracts must run first: it hooks route updates, restores saved contracts when
 * CheckContracts accepts them and otherwise regenerates them with InitContracts. ReplaceContract,
 * UpdateContract, RemoveContract and UpdateContractsLicense then edit single entries and save the
 * list again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ContractsGenerator
{
    /// <summary>
    /// Created on the first read of Instance, so every caller shares the same route record and
    /// event.
    /// </summary>
    static ContractsGenerator m_instance;
    /// <summary>
    /// Dictionary with key AircraftID + AirportHubID that contains used route with AirportOthersID
    /// </summary>
    Dictionary<string, HashSet<string>> m_usedRoute = new Dictionary<string, HashSet<string>>();

    public static ContractsGenerator Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ContractsGenerator();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Raised through InvokeSafe after InitContracts, ReplaceContract, UpdateContract and a
    /// successful RemoveContract; LoadContracts raises it only when it falls back to InitContracts,
    /// and UpdateContractsLicense never raises it.
    /// </summary>
    public event Action OnContractsUpdated;

    public void LoadContracts()
    {
        bool isLoadContractsValid = false;
        // Removing before adding keeps a single subscription however often LoadContracts runs, so
        // each new player route is marked used once.
        PlayerData.RouteUpdated -= AddLastRouteAdded;
        PlayerData.RouteUpdated += AddLastRouteAdded;

        // The saved list is only tried when the key written by InitContracts exists;
        // ClearPlayerPrefs deletes that key to force regeneration.
        if (PlayerPrefs.HasKey("CONTRACT_END_TS"))
        {
            string serializedContracts = PlayerPrefs.GetString("CONTRACTS", string.Empty);
            isLoadContractsValid = RW_Contract.TryDeserialize(ref serializedContracts, ref RW_Main.Contracts);
            // CheckContracts decides whether the saved list is kept, and it also rebuilds
            // m_usedRoute from the player's routes and accepted contracts, which the loop below
            // extends with the saved offers' routes.
            isLoadContractsValid = CheckContracts();

            if (isLoadContractsValid)
            {
                for (int i = 0; i < RW_Main.Contracts.Count; i++)
                {
                    RW_Contract contract = RW_Main.Contracts[i];
                    // Only the first destination is registered, matching CreateContract, which
                    // gives each contract a single destination.
                    AddRoute(contract.AirplaneID, contract.AirportHubID, contract.AirportOthersID.First());
                }
            }
        }

        // Covers both a missing key and a saved list that CheckContracts rejected.
        if (!isLoadContractsValid)
        {
            InitContracts();
        }
    }

    /// <summary>
    /// Deleting both keys makes the next LoadContracts skip the saved list and call InitContracts.
    /// </summary>
    public void ClearPlayerPrefs()
    {
        PlayerPrefs.DeleteKey("CONTRACT_END_TS");
        PlayerPrefs.DeleteKey("CONTRACTS");
    }

    /// <summary>
    /// Rebuilds the whole offer list from scratch; with no initialized server it changes nothing
    /// and raises no event. Each airplane gets up to its available contract count, every new
    /// contract takes the last remaining template, and each created contract marks its route as
    /// used so later ones in the same run pick other destinations.
    /// </summary>
    public void InitContracts()
    {
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            ServerPlayFab server = ApplicationContext.current.serverPlayFab;
            RW_Main.Contracts.Clear();
            // The route record is reset, then refilled with the player's own routes and accepted
            // contracts, so new offers avoid them.
            m_usedRoute.Clear();

            AddCurrentRoutes();
            AddCurrentContractRoutes();

            List<AirplaneData> playerAirplanes = server.playerData.GetUnlockedAirplanes();
            List<RW_Airport> airports = new List<RW_Airport>(server.playerData.userAirportsPlayable);
            System.Random randomizer = new System.Random((int)DateTime.Now.Ticks);
            // Both the number of templates and their mix depend on how many airports the player
            // owns.
            int detailTemplatesCount = server.datasets.GetContractDetailCount(server.playerData.userAirports.Count);
            ContractSlotData contractDetails = server.datasets.GetContractDetailDistributionByHubCount(server.playerData.userAirports.Count);
            List<ContractDetailData> detailTemplates = contractDetails.GetContractDetails(detailTemplatesCount);

            // The shuffle decides which airplanes take templates first; templates are consumed
            // from the end of the list.
            playerAirplanes.Shuffle();
            for (int i = 0; i < playerAirplanes.Count; i++)
            {
                AirplaneData airplaneData = playerAirplanes[i];
                RW_Aircraft aircraft = airplaneData.AircraftData;
                int contractCount = server.playerData.GetAirplaneContractAvailableCount(airplaneData.AirplaneID);

                if (contractCount > 0)
                {
                    // The first contract for each airplane is always tried at the last playable
                    // airport; Last() needs both the template list and the airport list to be
                    // non-empty here.
                    RW_Contract contract = CreateContract(detailTemplates.Last(), airplaneData, airports.Last(), randomizer);

                    if (contract != null)
                    {
                        RW_Main.Contracts.Add(contract);
                        contractCount--;
                        detailTemplatesCount--;
                        detailTemplates.RemoveAt(detailTemplates.Count - 1);
                    }

                    // The remaining contracts pick hubs from a shuffled copy, so airports can be
                    // dropped without touching the shared list.
                    List<RW_Airport> airportController = new List<RW_Airport>(airports);
                    airportController.Shuffle(randomizer);

                    while (contractCount > 0 && airportController.Count > 0)
                    {
                        // The index moves as contractCount falls: with 3 contracts left and 2
                        // airports it picks index 1, then with 2 left index 0. An airport that
                        // yields no free route is removed, so the loop ends once every airport is
                        // dropped or the count reaches zero.
                        int airportIndex = contractCount % airportController.Count;
                        RW_Airport airport = airportController.GetAt(airportIndex);
                        ContractDetailData contractDetail = detailTemplates.Last();

                        contract = CreateContract(contractDetail, airplaneData, airport, randomizer);

                        if (contract != null)
                        {
                            RW_Main.Contracts.Add(contract);
                            contractCount--;
                            detailTemplatesCount--;
                            detailTemplates.RemoveAt(detailTemplates.Count - 1);
                        }
                        else
                        {
                            airportController.RemoveAt(airportIndex);
                        }
                    }
                }
            }

            // Saving the list and setting the key lets the next LoadContracts try to restore it.
            PlayerPrefs.SetString("CONTRACTS", RW_Contract.Serialize(ref RW_Main.Contracts));
            PlayerPrefs.SetInt("CONTRACT_END_TS", 9);

            OnContractsUpdated.InvokeSafe();
        }
    }

    /// <summary>
    /// Swaps an activated contract for a new one with the same template and airplane at the same
    /// position. It tries the playable airports in random order as hub until one has a free route,
    /// and if none has, the contract is removed instead.
    /// </summary>
    public void ReplaceContract(UserContractData activatedContract)
    {
        // The old destination is released before the search, so it may be offered again; this step
        // runs even when the contract is not found or the server is not ready.
        RemoveRoute(activatedContract.AirplaneID, activatedContract.AirportHubID, activatedContract.AirportOthersID.First());

        // Equals decides the match; a -1 index makes the method do nothing further.
        int idx = RW_Main.Contracts.FindIndex(c => c.Equals(activatedContract));

        if (idx != -1 && ApplicationContext.current.isServerPlayfabInitialized)
        {
            ServerPlayFab server = ApplicationContext.current.serverPlayFab;
            AirplaneData airplaneData = server.datasets.GetAirplane(activatedContract.AirplaneID);
            ContractSlotData contractDetails = server.datasets.GetContractDetailDistributionByHubCount(server.playerData.userAirports.Count);
            RW_Contract contract = null;
            List<RW_Airport> airports = new List<RW_Airport>(server.playerData.userAirportsPlayable);
            airports.Shuffle();
            ContractDetailData contractDetail = server.datasets.GetContractDetail(activatedContract.TemplateID);

            for (int i = 0; i < airports.Count && contract == null; i++)
            {
                contract = CreateContract(contractDetail, airplaneData, airports[i]);
            }

            if (contract != null)
            {
                RW_Main.Contracts[idx] = contract;

                PlayerPrefs.SetString("CONTRACTS", RW_Contract.Serialize(ref RW_Main.Contracts));
                PlayerPrefs.Save();
            }
            else
            {
                // RemoveContract releases the route a second time, which changes nothing because
                // removing a missing entry from a HashSet has no effect.
                RemoveContract(activatedContract);
            }

            OnContractsUpdated.InvokeSafe();
        }
    }

    /// <summary>
    /// Works like ReplaceContract, except that the template comes from GetRandomContractDetail over
    /// the current list and the old contract's route is not released before the search.
    /// </summary>
    public void UpdateContract(UserContractData activatedContract)
    {
        int idx = RW_Main.Contracts.FindIndex(c => c.Equals(activatedContract));

        if (idx != -1 && ApplicationContext.current.isServerPlayfabInitialized)
        {
            ServerPlayFab server = ApplicationContext.current.serverPlayFab;
            AirplaneData airplaneData = server.datasets.GetAirplane(activatedContract.AirplaneID);
            ContractSlotData contractDetails = server.datasets.GetContractDetailDistributionByHubCount(server.playerData.userAirports.Count);
            List<RW_Airport> airports = new List<RW_Airport>(server.playerData.userAirportsPlayable);
            airports.Shuffle();
            RW_Contract contract = null;

            ContractDetailData contractDetail = contractDetails.GetRandomContractDetail(RW_Main.Contracts);
            for (int i = 0; i < airports.Count && contract == null; i++)
            {
                contract = CreateContract(contractDetail, airplaneData, airports[i]);
            }

            if (contract != null)
            {
                RW_Main.Contracts[idx] = contract;

                PlayerPrefs.SetString("CONTRACTS", RW_Contract.Serialize(ref RW_Main.Contracts));
                PlayerPrefs.Save();
            }
            else
            {
                RConsole.Log("NO FREE ROUTE FOUND FOR "+ airplaneData.AirplaneID, DebugTags.DEBUG_GENERIC);
                // With no airport offering a free route the contract is dropped, and
                // RemoveContract releases its route.
                RemoveContract(activatedContract);
            }

            OnContractsUpdated.InvokeSafe();
        }
    }


    /// <summary>
    /// Finds the contract by Equals, or else takes the first contract for the same airplane; the
    /// found contract's route is released, the contract is removed and the list is saved. When
    /// neither match exists, only an error is logged and no event is raised.
    /// </summary>
    public void RemoveContract(UserContractData activatedContract)
    {
        int idx = RW_Main.Contracts.FindIndex(c => c.Equals(activatedContract));

        if (idx == -1)
        {
            idx = RW_Main.Contracts.FindIndex(c=>c.AirplaneID == activatedContract.AirplaneID);
        }

        if (idx != -1)
        {
            RW_Contract contract = RW_Main.Contracts[idx];
            RemoveRoute(contract.AirplaneID, contract.AirportHubID, contract.AirportOthersID.First());

            RW_Main.Contracts.RemoveAt(idx);
            PlayerPrefs.SetString("CONTRACTS", RW_Contract.Serialize(ref RW_Main.Contracts));
            PlayerPrefs.Save();
            OnContractsUpdated.InvokeSafe();
        }
        else
        {
            Debug.LogError("Remove contract, contract not found : " + activatedContract.ContractID);
        }
    }

    /// <summary>
    /// Updates the licence of every contract for the licence's airplane and saves the list, even
    /// when none matched; no event is raised.
    /// </summary>
    public void UpdateContractsLicense(LicenseData license)
    {
        List<RW_Contract> contracts = RW_Main.Contracts.FindAll(c=>c.AirplaneID == license.AirplaneID);

        for (int i = 0; i < contracts.Count; i++)
        {
            contracts[i].UpdateLicense(license);
        }

        PlayerPrefs.SetString("CONTRACTS", RW_Contract.Serialize(ref RW_Main.Contracts));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns whether the saved contracts still fit the player's state. Every template must belong
    /// to the current distribution, and each unlocked airplane must hold exactly its available
    /// count (two saved against three available fails). Each contract's first destination must not
    /// already be a player route, and its licence must be the airplane's last completed one.
    /// Checking stops at the first failure.
    /// </summary>
    private bool CheckContracts()
    {
        if (!ApplicationContext.current.isServerPlayfabInitialized)
        {
            return false;
        }

        m_usedRoute.Clear();
        // Only the player's routes are marked before the checks, so a saved offer fails only when
        // it overlaps a route the player has opened; accepted contracts' routes are added
        // afterwards.
        AddCurrentRoutes();

        ServerPlayFab server = ApplicationContext.current.serverPlayFab;
        Dictionary<string, List<RW_Contract>> contractDictionary = new Dictionary<string, List<RW_Contract>>();
        ContractSlotData contractDetails = server.datasets.GetContractDetailDistributionByHubCount(server.playerData.userAirports.Count);
        int detailTemplatesCount = server.datasets.GetContractDetailCount(server.playerData.userAirports.Count);
        bool isValid = true;

        for (int i = 0; i < RW_Main.Contracts.Count && isValid; i++)
        {
            RW_Contract contract = RW_Main.Contracts[i];
            // Contracts for airplanes that are not unlocked face only this template check.
            isValid &= contractDetails.Contracts.Contains(contract.TemplateID);

            if (!contractDictionary.ContainsKey(contract.AirplaneID))
            {
                contractDictionary.Add(contract.AirplaneID, new List<RW_Contract>());
            }

            contractDictionary[contract.AirplaneID].Add(contract);
        }


        List<AirplaneData> unlockedAirplanes = server.playerData.GetUnlockedAirplanes();
        for (int i = 0; i < unlockedAirplanes.Count && isValid; i++)
        {
            int contractCount = ApplicationContext.current.serverPlayFab.playerData.GetAirplaneContractAvailableCount(unlockedAirplanes[i].AirplaneID);
            List<RW_Contract> contracts;

            if (!contractDictionary.TryGetValue(unlockedAirplanes[i].AirplaneID, out contracts))
            {
                // An airplane with no saved contracts counts as zero, so it passes only when it
                // has no available contracts either.
                contracts = new List<RW_Contract>();
            }

            isValid = (contracts.Count - contractCount) == 0;

            if (isValid && contracts.Count > 0)
            {
                LicenseData license = unlockedAirplanes[i].GetLastLicenseCompleted();

                for (int j = 0; j < contracts.Count && isValid; j++)
                {
                    isValid = ContainsRoute(contracts[j].AirplaneID, contracts[j].AirportHubID, contracts[j].AirportOthersID.First()) == false &&
                        contracts[j].LicenseID == license.LicenseID;
                }
            }
        }

        // Runs whatever the result, so m_usedRoute holds player routes and accepted contracts for
        // LoadContracts to build on.
        AddCurrentContractRoutes();

        return isValid;
    }

    /// <summary>
    /// Passes a null randomizer on to Shuffle; ReplaceContract and UpdateContract use this
    /// overload.
    /// </summary>
    private RW_Contract CreateContract(ContractDetailData template, AirplaneData airplane, RW_Airport airport)
    {
        return CreateContract (template, airplane, airport, null);
    }

    /// <summary>
    /// Builds a contract from the template, the airplane's last completed licence, the hub and one
    /// destination. The destination is the first reachable airport, in shuffled order, to which
    /// this aircraft has no used route from the hub. The chosen route is marked used at once, so
    /// the next call in the same run cannot pick it. Returns null, with a log line, when no
    /// reachable airport is free.
    /// </summary>
    private RW_Contract CreateContract(ContractDetailData template, AirplaneData airplane, RW_Airport airport, System.Random randomizer)
    {
        LicenseData license = airplane.GetLastLicenseCompleted();
        RW_Aircraft aircraft = airplane.AircraftData;
        int templateDestinationCount = 1;
        List<string> destinations = new List<string>();
        List<RW_Airport> reachableAirports = RW_Main.GetReachableAirports(aircraft, airport);
        reachableAirports.Shuffle(randomizer);

        // j is shared across destinations, so with a larger templateDestinationCount each later
        // destination would search on from the previous pick, which is by then marked used.
        for (int i = 0, j = 0; i < templateDestinationCount; i++)
        {
            for (; j < reachableAirports.Count; j++)
            {
                RW_Airport otherAirport = reachableAirports[j];

                //if there is free route on this aircraft between airport and reachable airport
                if (!ContainsRoute(aircraft, airport, otherAirport))
                {
                    AddRoute(aircraft, airport, otherAirport);
                    destinations.Add(otherAirport.Ident);
                    break;
                }
            }
        }

        if (destinations.Count == 0)
        {
            RConsole.Log("NO FREE ROUTE FOUND FOR " + aircraft.ID + " AT " + airport.Ident, DebugTags.DEBUG_GENERIC);
            return null;
        }

        RW_Contract contract = new RW_Contract(license, template, airplane.AirplaneID, airport.Ident, destinations);
        return contract;
    }

    /// <summary>
    /// Marks every route the player owns; does nothing before the server is initialized.
    /// </summary>
    private void AddCurrentRoutes()
    {
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            ServerPlayFab server = ApplicationContext.current.serverPlayFab;
            List<UserAirRouteData> userAirRoutes = server.playerData.userAirRoutes;
            for (int i = 0; i < userAirRoutes.Count; i++)
            {
                UserAirRouteData route = userAirRoutes[i];
                AddRoute(route.AirplaneID, route.AirportHubID, route.AirportOtherID);
            }
        }
    }

    /// <summary>
    /// Marks every destination of each contract the player has accepted, not just the first.
    /// </summary>
    private void AddCurrentContractRoutes()
    {
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            ServerPlayFab server = ApplicationContext.current.serverPlayFab;
            List<UserContractData> userContracts = server.playerData.userContracts;
            for (int i = 0; i < userContracts.Count; i++)
            {
                UserContractData contractData = userContracts[i];
                for (int j = 0; j < contractData.AirportOthersID.Count; j++)
                {
                    AddRoute(contractData.AirplaneID, contractData.AirportHubID, contractData.AirportOthersID[j]);
                }
            }
        }
    }

    /// <summary>
    /// Handler for PlayerData.RouteUpdated, hooked in LoadContracts; it marks only the last entry
    /// of the player's route list.
    /// </summary>
    private void AddLastRouteAdded()
    {
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            ServerPlayFab server = ApplicationContext.current.serverPlayFab;
            UserAirRouteData route = server.playerData.userAirRoutes.Last();

            if (route != null)
            {
                AddRoute(route.AirplaneID, route.AirportHubID, route.AirportOtherID);
            }
        }
    }

    private void AddRoute(RW_Aircraft aircraft, RW_Airport airport, RW_Airport otherAirport)
    {
        AddRoute(aircraft.ID, airport.Ident, otherAirport.Ident);
    }

    private void AddRoute(string aircraftID, string airportID, string otherAirportID)
    {
        // The key joins the two IDs with no separator, so aircraft "A1" and hub "B2" give "A1B2";
        // the set holds the destinations, and adding one twice leaves a single entry.
        string routeKey = aircraftID + airportID;

        if (m_usedRoute.ContainsKey(routeKey))
        {
            m_usedRoute[routeKey].Add(otherAirportID);
        }
        else
        {
            m_usedRoute.Add(routeKey, new HashSet<string>() { otherAirportID });
        }
    }

    private void RemoveRoute(RW_Aircraft aircraft, RW_Airport airport, RW_Airport otherAirport)
    {
        RemoveRoute(aircraft.ID, airport.Ident, otherAirport.Ident);
    }

    private void RemoveRoute(string aircraftID, string airportID, string otherAirportID)
    {
        // An emptied set stays in the dictionary, and an unknown key is ignored.
        string routeKey = aircraftID + airportID;
        if (m_usedRoute.ContainsKey(routeKey))
        {
            m_usedRoute[routeKey].Remove(otherAirportID);
        }
    }

    private bool ContainsRoute(RW_Aircraft aircraft, RW_Airport airport, RW_Airport otherAirport)
    {
        return ContainsRoute(aircraft.ID, airport.Ident, otherAirport.Ident);
    }

    private bool ContainsRoute(string aircraftID, string airportID, string otherAirportID)
    {
        // An unknown aircraft and hub pair counts as having no used routes.
        string routeKey = aircraftID + airportID;
        if (m_usedRoute.ContainsKey(routeKey))
        {
            return m_usedRoute[routeKey].Contains(otherAirportID);
        }
        return false;
    }
}
